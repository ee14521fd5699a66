/*
 * Loads announcements one page at a time from the web API in the current language, and on any
 * exception reads the same page from the local cache instead.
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
    public class OnDemandAnnonceView : XuniCursorCollectionView<Annonces>
    {
        protected override async Task<Tuple<string, IReadOnlyList<Annonces>>> GetPageAsync
            (string pageToken, int? count = null)
        {

            var items = new List<Annonces>();
            int startAt = 0;

            // The page token is the offset as text; an empty token means the first page, offset 0.
            if (!string.IsNullOrEmpty(pageToken))
            {
                startAt = int.Parse(pageToken);
            }

            try
            {
                var httpClient = new HttpClient();

                var url =new Uri( App.Link()+ "/api/Annonces?startat=" + startAt + "&take=" + count.Value+ "&lan="+App.Language);
                var result = await httpClient.GetStringAsync(url);
                // The sort orders items only within the received page.
                items = JsonConvert.DeserializeObject<List<Annonces>>(result).OrderByDescending(o => o.Date_Ac).ToList();
            }
            catch
            {
                items = await App.DataUtilities.GetAnnoncesModelByPage(startAt, count.Value);
            }

            // The next token advances by the items received, so offset 20 with 10 items gives
            // "30".
            var nextPageToken = (startAt + items.Count()).ToString();
            return new Tuple<string, IReadOnlyList<Annonces>>(nextPageToken, items);
        }
    }
}
