/*
 * Defines a response envelope carrying any object as data.
 */
namespace IxneNia.Model
{
    public class mCommonOutput
    {
        public string status { get; set; }
        public int statusCode { get; set; }
        public string msg { get; set; }
        public object data { get; set; }
    }
}

namespace IxneNia.Model.Enums
{
    /// <summary>
    /// Mixes 0/1 result flags with HTTP codes 200, 400 and 500.
    /// </summary>
    public enum Status
    {
        Error = 0,
        Success = 1,
        OK = 200,
        BadRequest = 400,
        ServerError = 500
    }
}
