/*
 * Static calls to the web API. Three refresh methods each fetch one page of an item type in
 * Arabic, then in French, and store the combined list locally. The other methods send a token with
 * a notification flag, send an info record tagged with the stored user id, or fetch a single item
 * by id. Every exception is swallowed, so callers never see an error. Because storing runs only
 * after both downloads have parsed, a failed download leaves the stored list as it was.
 */
using Mobile.Press.Model;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace Mobile.Press.Business
{
    public static class WebApiClient
    {

        public async static Task GetLocalNews(int startat, int itemsPerPage)
        {
            try
            {
                // The language is fixed per request here, unlike the paged view, which uses
                // App.Language.
                string uri = string.Format(App.Link() + "/api/Actualites?startat={0}&take={1}&lan={2}", startat.ToString(), itemsPerPage.ToString(), "ar");
                HttpClient client = new HttpClient();
                string jsonResult = await client.GetStringAsync(new Uri(uri));
                List<Actualites> listeResult = JsonConvert.DeserializeObject<List<Actualites>>(jsonResult).OrderByDescending(o => o.Date_Ac).ToList();
                uri = string.Format(App.Link() + "/api/Actualites?startat={0}&take={1}&lan={2}", startat.ToString(), itemsPerPage.ToString(), "fr");
                client = new HttpClient();
                jsonResult = await client.GetStringAsync(new Uri(uri));
                // The combined list holds the Arabic block first and then the French block. Each
                // block is sorted newest first, but the list as a whole is not.
                listeResult.AddRange(JsonConvert.DeserializeObject<List<Actualites>>(jsonResult).OrderByDescending(o => o.Date_Ac));
                // One transaction, so the favourites never read the cache emptied and half refilled.
                App.DataUtilities.ReplaceNewsList(listeResult);
            }
            catch
            {
            }
        }
        public async static Task GetLocalPublication(int startat, int itemsPerPage)
        {
            try
            {
                string uri = string.Format(App.Link() + "/api/Publications?startat={0}&take={1}&lan={2}", startat.ToString(), itemsPerPage.ToString(), "ar");
                HttpClient client = new HttpClient();
                string jsonResult = await client.GetStringAsync(new Uri(uri));
                List<Publications> listeResult = JsonConvert.DeserializeObject<List<Publications>>(jsonResult).OrderByDescending(o => o.Date_Ac).ToList();
                uri = string.Format(App.Link() + "/api/Publications?startat={0}&take={1}&lan={2}", startat.ToString(), itemsPerPage.ToString(), "fr");
                client = new HttpClient();
                jsonResult = await client.GetStringAsync(new Uri(uri));
                listeResult.AddRange(JsonConvert.DeserializeObject<List<Publications>>(jsonResult).OrderByDescending(o => o.Date_Ac));
                // This runs only after both requests succeeded. A network or parse failure skips
                // the delete, so the previous publications stay stored.
                App.DataUtilities.DeleteAllPublications();
                App.DataUtilities.SavePublicationsList(listeResult);
            }
            catch
            {
            }
        }
        public async static Task GetLocalAnnonce(int startat, int itemsPerPage)
        {
            try
            {
                string uri = string.Format(App.Link() + "/api/Annonces?startat={0}&take={1}&lan={2}", startat.ToString(), itemsPerPage.ToString(), "ar");
                HttpClient client = new HttpClient();
                string jsonResult = await client.GetStringAsync(new Uri(uri));
                List<Annonces> listeResult = JsonConvert.DeserializeObject<List<Annonces>>(jsonResult).OrderByDescending(o => o.Date_Ac).ToList();
                uri = string.Format(App.Link() + "/api/Annonces?startat={0}&take={1}&lan={2}", startat.ToString(), itemsPerPage.ToString(), "fr");
                client = new HttpClient();
                jsonResult = await client.GetStringAsync(new Uri(uri));
                listeResult.AddRange(JsonConvert.DeserializeObject<List<Annonces>>(jsonResult).OrderByDescending(o => o.Date_Ac));
                // This follows the same order as publications: both downloads complete before the
                // stored announcements are deleted and replaced.
                App.DataUtilities.DeleteAllAnnonces();
                App.DataUtilities.SaveAnnoncesList(listeResult);
            }
            catch
            {
            }
        }


        public async static Task SendToken(string registerdId, bool notif)
        {
            try
            {
                // string.Format writes the bool as "True" or "False" in the query string.
                string uri = string.Format(App.Link() + "/api/Register?token={0}&notifications={1}", registerdId, notif);
                HttpClient client = new HttpClient();
                // The response body is ignored; only sending the request matters.
                await client.GetStringAsync(new Uri(uri));
            }
            catch
            {
            }
        }

        public async static Task SendInfo(string type, int idType)
        {
            try
            {
                var user = App.DataUtilities.GetUserId();
                // Result blocks until the stored user id is read. If reading fails or yields null,
                // the catch drops the call and nothing is sent.
                string uri = string.Format(App.Link() + "/api/Info?id={0}&type={1}&idType={2}", user.Result.Id, type, idType);
                HttpClient client = new HttpClient();
                await client.GetStringAsync(new Uri(uri));
            }
            catch
            {
            }
        }


        /// <summary>
        /// This tries the API first and falls back to the locally stored news item with the same
        /// numeric id. The outer catch turns any fallback failure into null.
        /// </summary>
        public async static Task<Actualites> GetNewsById(string id)
        {
            try
            {
                try
                {

                    string uri = string.Format(App.Link() + "/api/Actualites/{0}", id);
                    HttpClient client = new HttpClient();
                    string result = await client.GetStringAsync(new Uri(uri));
                    return JsonConvert.DeserializeObject<Actualites>(result);
                }
                catch
                {
                    // int.Parse throws for a non-numeric id such as "abc". The outer catch then
                    // returns null.
                    return await App.DataUtilities.GetNewsModel(int.Parse(id));
                }
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// Videos have no local fallback, so a failed request returns null from the inner catch.
        /// The outer catch adds nothing beyond that.
        /// </summary>
        public async static Task<Videos> GetVideoById(string id)
        {
            try
            {
                try
                {

                    string uri = string.Format(App.Link() + "/api/Videos/{0}", id);
                    HttpClient client = new HttpClient();
                    string result = await client.GetStringAsync(new Uri(uri));
                    return JsonConvert.DeserializeObject<Videos>(result);
                }
                catch
                {
                    return null;
                }
            }
            catch
            {
                return null;
            }
        }
    }
}
