using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Web;
using MySqlConnector;

namespace Site.Tests
{
    /// <summary>
    /// A browser's part against the running site: a cookie container, GET, and posting a page back with
    /// its __VIEWSTATE/__EVENTVALIDATION and the given control values.
    /// </summary>
    public class Site
    {
        public static readonly string Url = Environment.GetEnvironmentVariable("SITE_URL") ?? "http://127.0.0.1:8080/";
        public static readonly string Db = Environment.GetEnvironmentVariable("DB_CONNECTION")
            ?? "Server=127.0.0.1;Port=3307;Database=timeattendance;User ID=ta;Password=ta";

        private readonly HttpClient client;
        /// <summary>The last page's address (after redirects) and body.</summary>
        public Uri Address;
        public string Html;
        public HttpStatusCode Status;

        public Site()
        {
            client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() }) { BaseAddress = new Uri(Url), Timeout = TimeSpan.FromMinutes(3) };
        }

        /// <summary>A client signed in through Index.aspx.</summary>
        public static Site SignIn(string user = "admin", string password = "admin123")
        {
            Site site = new Site();
            site.Get("Index.aspx");
            site.PostBack(new Dictionary<string, string> { { "txtUserName", user }, { "txtPassword", password }, { "btnLogin", "Sign in" } });
            return site;
        }

        public string Get(string path)
        {
            return Read(client.GetAsync(path).Result);
        }

        /// <summary>Posts the last page back to itself; eventTarget names a LinkButton's postback.</summary>
        public string PostBack(IDictionary<string, string> values, string eventTarget = "")
        {
            Dictionary<string, string> form = new Dictionary<string, string>();
            foreach (Match m in Regex.Matches(Html, "<input type=\"hidden\" name=\"(__[A-Z]+)\" id=\"__[A-Z]+\" value=\"([^\"]*)\""))
                form[m.Groups[1].Value] = HttpUtility.HtmlDecode(m.Groups[2].Value);
            form["__EVENTTARGET"] = eventTarget;
            form["__EVENTARGUMENT"] = "";
            foreach (KeyValuePair<string, string> v in values)
                form[v.Key] = v.Value;
            return Read(client.PostAsync(Address, new FormUrlEncodedContent(form)).Result);
        }

        private string Read(HttpResponseMessage response)
        {
            Status = response.StatusCode;
            Address = response.RequestMessage.RequestUri;
            Html = response.Content.ReadAsStringAsync().Result;
            return Html;
        }

        /// <summary>Runs SQL against the site's database (values as @p0, @p1 ...) and returns the first value.</summary>
        public static object Sql(string sql, params object[] values)
        {
            using (MySqlConnection connection = new MySqlConnection(Db))
            {
                connection.Open();
                MySqlCommand command = new MySqlCommand(sql, connection);
                for (int i = 0; i < values.Length; i++)
                    command.Parameters.AddWithValue("@p" + i, values[i]);
                return command.ExecuteScalar();
            }
        }

        /// <summary>Runs an INSERT (values as @p0, @p1 ...) and returns the id it gave the row.</summary>
        public static int Insert(string sql, params object[] values)
        {
            return Convert.ToInt32(Sql(sql + "; SELECT LAST_INSERT_ID();", values));
        }

        /// <summary>The prefix and 12 hex digits of a new Guid.</summary>
        public static string Unique(string prefix)
        {
            return prefix + Guid.NewGuid().ToString("N").Substring(0, 12);
        }
    }
}
