/*
 * Answers a JSONP-style user lookup. It splits a comma-separated list of names and resolves each
 * one against a small fixed in-memory list. The matches are wrapped in a status envelope and
 * written as indented JSON inside a caller-supplied callback. GetUserList is the only web method:
 * it calls GetUserByName once per name, fills a ResponseResult, checks the jsoncallback request
 * value against CallbackNamePattern, and then writes and ends the response itself instead of
 * returning a value.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Services;
using Newtonsoft.Json;

namespace WebService
{
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [ToolboxItem(false)]
    public class PersonalServices : System.Web.Services.WebService
    {
        [WebMethod]
        public void GetUserList(string userName)
        {
            List<Personal> datas = new List<Personal>();
            // Names are not trimmed, so in "a, b" the second name keeps its leading space and
            // cannot match. Repeated names add repeated entries, and a null userName throws here.
            string[] users = userName.Split(',');
            foreach (string user in users)
            {
                Personal personal = GetUserByName(user);
                if (personal != null)
                {
                    datas.Add(personal);
                }
            }
            ResponseResult response = new ResponseResult();
            // When nothing matched, status is 0 and ResponseData stays null, so it serializes as
            // null.
            if (datas.Count==0)
            {
                response.ResponseDetails = "没有查到该用户！";
                response.ResponseStatus = 0;
            }
            else
            {
                response.ResponseData = datas;
                response.ResponseDetails = "查询用户信息成功！";
                response.ResponseStatus = 1;
            }
            string callback = HttpContext.Current.Request["jsoncallback"];
            // Only a non-empty name that fails the pattern is rejected, with status 400 and an
            // empty body. A missing or empty callback passes, and the payload is then written
            // inside bare parentheses with no function name.
            if (!string.IsNullOrEmpty(callback) && !CallbackNamePattern.IsMatch(callback))
            {
                HttpContext.Current.Response.StatusCode = 400;
                HttpContext.Current.Response.End();
                return;
            }
            // Response.End stops further output, so this wrapped JSON is the whole body.
            HttpContext.Current.Response.Write(callback + "(" + JsonConvert.SerializeObject(response,Formatting.Indented) + ")");
            HttpContext.Current.Response.End();
        }

        /// <summary>
        /// Accepts dot-separated JavaScript identifiers: "jQuery17_1.cb" matches, while "cb()" or
        /// "a-b" does not.
        /// </summary>
        private static readonly Regex CallbackNamePattern =
            new Regex(@"^[A-Za-z_$][A-Za-z0-9_$]*(\.[A-Za-z_$][A-Za-z0-9_$]*)*$", RegexOptions.CultureInvariant);

        /// <summary>
        /// Json.NET serializes the public properties, so the output keys are ResponseData,
        /// ResponseDetails and ResponseStatus.
        /// </summary>
        private class ResponseResult
        {
            private List<Personal> responseData;
            private string responseDetails;
            private int responseStatus;

            public List<Personal> ResponseData
            {
                get { return responseData; }
                set { responseData = value; }
            }

            public string ResponseDetails
            {
                get { return responseDetails; }
                set { responseDetails = value; }
            }

            public int ResponseStatus
            {
                get { return responseStatus; }
                set { responseStatus = value; }
            }
        }

        private class Personal
        {
            private string id;
            private string name;
            private int age;
            private string sex;
            private string remark;

            public string Id
            {
                get { return id; }
                set { id = value; }
            }

            public string Name
            {
                get { return name; }
                set { name = value; }
            }

            public int Age
            {
                get { return age; }
                set { age = value; }
            }

            public string Sex
            {
                get { return sex; }
                set { sex = value; }
            }

            public string Remark
            {
                get { return remark; }
                set { remark = value; }
            }
        }

        /// <summary>
        /// Rebuilds the two fixed records on every call and returns the first whose Name is exactly
        /// equal (case-sensitive), or null when none is.
        /// </summary>
        private Personal GetUserByName(string userName)
        {
            List<Personal> datas = new List<Personal>();
            datas.Add(new Personal()
            {
                Id = "01",
                Name = "demo_user",
                Sex = "男",
                Age = 21,
                Remark = "你猜......"
            });
            datas.Add(new Personal()
            {
                Id = "02",
                Name = "示例用户",
                Sex = "女",
                Age = 22,
                Remark = "猜不透......"
            });
            foreach (Personal personal in datas)
            {
                if (personal.Name == userName)
                {
                    return personal;
                }
            }
            return null;
        }
    }
}
