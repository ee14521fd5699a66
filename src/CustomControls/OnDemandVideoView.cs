/*
 * Loads videos page by page from the web API in the current language, sorting each received page
 * newest first by date_v.
 */
using Mobile.Press.Model;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Xuni.CollectionView;

namespace Mobile.Press.CustomControls
{
    class OnDemandVideoView : XuniCursorCollectionView<Videos>
    {
        protected override async Task<Tuple<string, IReadOnlyList<Videos>>> GetPageAsync
            (string pageToken, int? count = null)
        {

            var items = new List<Videos>();
            int startAt = 0;

            // The token is the offset as text, with an empty token meaning 0.
            if (!string.IsNullOrEmpty(pageToken))
            {
                startAt = int.Parse(pageToken);
            }

            try
            {
                var httpClient = new HttpClient();

                var url = new Uri(App.Link() + "/api/Videos?startat=" + startAt + "&take=" + count.Value + "&lan=" + App.Language);
                var result = await httpClient.GetStringAsync(url);
                items = JsonConvert.DeserializeObject<List<Videos>>(result).OrderByDescending(o => o.date_v).ToList();
            }
            catch
            {
                // Videos have no local cache, so any failure yields an empty page and the next
                // token stays at the current offset.
                items = new List<Videos>();
            }

            var nextPageToken = (startAt + items.Count()).ToString();
            return new Tuple<string, IReadOnlyList<Videos>>(nextPageToken, items);
        }
    }
}
