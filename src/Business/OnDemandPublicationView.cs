/*
 * Supplies pages of publications to a cursor-based collection view. Each page comes from the
 * Publications web API in the current language, or from local data if fetching or parsing fails.
 * The returned token is the offset where the next page starts.
 */
using Mobile.Press.Model;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Xuni.CollectionView;

namespace Mobile.Press.Business
{
    public class OnDemandPublicationView : XuniCursorCollectionView<Publications>
    {
        //pageToken is the string value that indicates where to resume the access.
        protected override async Task<Tuple<string, IReadOnlyList<Publications>>> GetPageAsync(string pageToken, int? count = null)
        {
            List<Publications> items = new List<Publications>();
            int startAt = 0;
            // A null or empty token means the first page, at offset 0.
            if (!string.IsNullOrEmpty(pageToken))
            {
                startAt = int.Parse(pageToken);
            }
            try
            {
                string uri = string.Format(App.Link() + "/api/Publications?startat={0}&take={1}&lan={2}", startAt, count.Value, App.Language);
                HttpClient client = new HttpClient();
                string jsonResult = await client.GetStringAsync(new Uri(uri));
                // Sorting newest first orders items only within this page, not across pages.
                items = JsonConvert.DeserializeObject<List<Publications>>(jsonResult).OrderByDescending(o => o.Date_Ac).ToList();
            }
            catch
            {
                // Any failure in the request or in parsing lands here, including a null
                // deserialized list.
                items = await App.DataUtilities.GetPublicationsModelByPage(startAt, count.Value);
            }
            // The next token is the start plus the items returned. For example, token "20" with 10
            // items gives "30", and an empty page returns the same token again.
            return (new Tuple<string, IReadOnlyList<Publications>>((startAt + items.Count).ToString(), items));
        }
    }
}
