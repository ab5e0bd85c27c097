/*
 * Holds one log record for a call to an external API: a type name and integer status, the call's
 * ID, code, parameters, result and result code, and a few free-form strings. Each overloaded
 * constructor sets typename and status and then progressively more of the API fields, leaving the
 * rest null. The parameterless one leaves every property at its default, with status 0.
 */
namespace Cloud.Public.Entity
{
    using System.Runtime.CompilerServices;

    public class QmAPI_LogMsg
    {
        public QmAPI_LogMsg()
        {
        }

        public QmAPI_LogMsg(string _typename, int _status)
        {
            this.typename = _typename;
            this.status = _status;
        }

        /// <summary>
        /// Only this overload sets PlanType. No constructor sets moveormsell or resubmit, so they
        /// must be assigned through their setters.
        /// </summary>
        public QmAPI_LogMsg(string _typename, int _status, string _PlanType)
        {
            this.typename = _typename;
            this.status = _status;
            this.PlanType = _PlanType;
        }

        public QmAPI_LogMsg(string _typename, int _status, string _ApiParam, string _ApiResult)
        {
            this.typename = _typename;
            this.status = _status;
            this.ApiParam = _ApiParam;
            this.ApiResult = _ApiResult;
        }

        public QmAPI_LogMsg(string _typename, int _status, string _ApiID, string _ApiParam, string _ApiResult)
        {
            this.typename = _typename;
            this.status = _status;
            this.ApiID = _ApiID;
            this.ApiParam = _ApiParam;
            this.ApiResult = _ApiResult;
        }

        public QmAPI_LogMsg(string _typename, int _status, string _ApiID, string _ApiCode, string _ApiParam, string _ApiResult)
        {
            this.typename = _typename;
            this.status = _status;
            this.ApiID = _ApiID;
            this.ApiCode = _ApiCode;
            this.ApiParam = _ApiParam;
            this.ApiResult = _ApiResult;
        }

        public QmAPI_LogMsg(string _typename, int _status, string _ApiID, string _ApiCode, string _ApiParam, string _ApiResult, string _ResultCode)
        {
            this.typename = _typename;
            this.status = _status;
            this.ApiID = _ApiID;
            this.ApiCode = _ApiCode;
            this.ApiParam = _ApiParam;
            this.ApiResult = _ApiResult;
            this.ResultCode = _ResultCode;
        }

        public string ApiCode { get; set; }

        public string ApiID { get; set; }

        /// <summary>
        /// ApiParam and ApiResult are typed object, so callers may store any value, although every
        /// constructor takes them as strings.
        /// </summary>
        public object ApiParam { get; set; }

        public object ApiResult { get; set; }

        public string moveormsell { get; set; }

        public string PlanType { get; set; }

        public string ResultCode { get; set; }

        public string resubmit { get; set; }

        public int status { get; set; }

        public string typename { get; set; }
    }
}
