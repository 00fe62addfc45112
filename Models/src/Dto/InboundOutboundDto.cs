/*
 * Flat display rows for inbound and outbound referral lists, with dates and names already
 * formatted as strings. Inbound rows carry an id, a numeric status and an assignee, while outbound
 * rows keep status as text and have no id.
 */
using System.ComponentModel.DataAnnotations;

namespace Models.Dto;

public class InboundDto
{
    public long Id { get; set; }
    public string? CustomerId { get; set; }
    public string? Name { get; set; }
    public string? Referred_by { get; set; }
    public string? Date { get; set; }
    public string? Note { get; set; }
    public string? Expiration { get; set; }
    public int Status { get; set; }
    public string? Assigned_to { get; set; }
    public string? Assigned_To_Id { get; set; }
}

public class OutboundDto
{
    public string? CustomerId { get; set; }
    public string? Name { get; set; }
    public string? Referred_to { get; set; }
    public string? Date { get; set; }
    public string? Note { get; set; }
    public string? Expiration { get; set; }
    public string? Status { get; set; }
}
