/*
 * Groups image data for covers and the inputs of one templated email. Cover images carry an id,
 * path, color and type, and CoverImagesWithType bundles images under one required type label.
 * EmailTemplateData takes every email field through its primary constructor, so only PlanHtml can
 * be left unset.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;

namespace Models.Dto
{
    
    public class CoverImagesDto
    {
        public int Id { get; set; }
        public string? Path { get; set; }
        public string? Color { get; set; }
        public string? ImageType { get; set; }
    }
    public class CoverImagesWithType 
    {
        public required string ImageType { get; set; }
        public CoverImagesDto[] Images { get; set; }
    }

    public class EmailTemplateData(string subject, string receiverEmail, string serverPath, string emailTemplateName, Dictionary<string, string> parameters)
    {
        public string ServerPath { get; set; } = serverPath;
        public string EmailTemplateName { get; set; } = emailTemplateName;
        public Dictionary<string, string> Parameters { get; set; } = parameters;
        public string ReceiverEmail { get; set; } = receiverEmail;
        public string Subject { get; set; } = subject;
        public string? PlanHtml { get; set; }
    }
}
