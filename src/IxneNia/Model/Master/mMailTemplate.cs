/*
 * Holds a mail template's code, subject and body as strings.
 */
namespace IxneNia.Model.Master
{
    public class mMailTemplate
    {
        public string Code { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
    }
}
