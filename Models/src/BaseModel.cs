using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Models;

/// <summary>
/// Base of the entities: the key with its generation setting, and the creation and update times in UTC.
/// </summary>
public abstract class BaseModel<TKey> : IBaseModel<TKey>
{
	[Key]
	[DatabaseGenerated(DatabaseGeneratedOption.Identity)]
	public TKey Id { get; set; } = default!;

	public DateTime Created_at { get; set; } = DateTime.UtcNow;

	public DateTime? Updated_at { get; set; }
}
