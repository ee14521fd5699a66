/*
 * Pages favorite news from the local database only: an empty token starts at offset 0, and each
 * next token is the offset plus the number of items returned, so 0 with 5 items gives "5".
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
    public class OnDemandFavorisView : XuniCursorCollectionView<Actualites>
    {
        protected override async Task<Tuple<string, IReadOnlyList<Actualites>>> GetPageAsync
            (string pageToken, int? count = null)
        {

            int startAt = 0;

            if (!string.IsNullOrEmpty(pageToken))
            {
                startAt = int.Parse(pageToken);
            }

            var items = await App.DataUtilities.GetNewsFavoriteModelByPage(startAt, count.Value);

            var nextPageToken = (startAt + items.Count()).ToString();
            return new Tuple<string, IReadOnlyList<Actualites>>(nextPageToken, items);
        }
    }
}
