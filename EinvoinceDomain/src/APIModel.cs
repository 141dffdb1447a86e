/*
 * Carries an Id, message text, a Data string and a Process string together.
 */
namespace Einvoince.Domain
{
    public class ApiModel
    {
        public int Id { set; get; }
        public string Message { set; get; }
        public string Data { set; get; }
        public string Process { set; get; }
    }
}
