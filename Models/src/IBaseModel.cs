/*
 * Gives models a database-generated identity key Id of type TKey, a creation time and an optional
 * update time.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Models;

public interface IBaseModel<TKey>
{
	[Key]
	[DatabaseGenerated(DatabaseGeneratedOption.Identity)]
	public TKey Id { get; set; }

	public DateTime Created_at { get; set; }

	public DateTime? Updated_at { get; set; }
}
