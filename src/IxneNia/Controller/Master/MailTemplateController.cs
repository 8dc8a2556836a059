/*
 * Looks up one mail template by its code and maps Code, Subject and Body onto an mMailTemplate. An
 * unknown code gives null.
 */
using System.Linq;
using IxneNia.CommonUtility;
using IxneNia.Model.Master;

namespace IxneNia.Controller.Master
{
    public class MailTemplateController
    {
        public mMailTemplate GetMailTempleteByCode(string code)
        {
            return Common.ToObject<mMailTemplate>(DBHelper.GetDataSet("SELECT Code, Subject, Body FROM tblMailTemplate WHERE Code = @p0", code).Tables[0]).FirstOrDefault();
        }
    }
}
