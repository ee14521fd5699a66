/*
 * Wraps one SQLite connection that caches news, publications and announcements, and stores
 * favorites, a user id and one settings row. Reads return sqlite-net tasks, while writes block
 * with Wait or Result until the database work ends. Paged reads filter on App.Language and sort
 * newest first by Date_Ac, so the language must be set before paging. CheckParameter seeds the
 * settings row and pushes its language to App, and GetTextAlignment and SaveLanguage expect that
 * row to exist.
 */
using Mobile.Press.Model;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Mobile.Press.Business
{
    public class DataAccess
    {
        private SQLiteAsyncConnection dbConn;

        public DataAccess(string dbPath)
        {
            // The true argument makes sqlite-net store DateTime values as ticks; each table is
            // created only if missing and waited on, so all tables exist before any other call.
            dbConn = new SQLiteAsyncConnection(dbPath, true);
            dbConn.CreateTableAsync<Actualites>().Wait();
            dbConn.CreateTableAsync<Publications>().Wait();
            dbConn.CreateTableAsync<Annonces>().Wait();
            dbConn.CreateTableAsync<Parameter>().Wait();
            dbConn.CreateTableAsync<Favorie>().Wait();
            dbConn.CreateTableAsync<Users>().Wait();
        }

        public void SaveUserId(string id)
        {
            dbConn.InsertAsync(new Users() { Id=id}).Wait();
        }

        public Task<Users> GetUserId()
        {
            return dbConn.Table<Users>().FirstOrDefaultAsync();
        }

        public Task<Actualites> GetNewsModel(int id)
        {
            var langue = App.Language;
            // If several rows share an id in this language, the descending sort returns the
            // newest; null comes back when no such row is cached.
            return dbConn.Table<Actualites>().OrderByDescending(o => o.Date_Ac).Where(w => w.Lan == langue && w.Id==id).FirstOrDefaultAsync();
        }

        public Task<List<Actualites>> GetAllnewsModel()
        {
            return dbConn.Table<Actualites>().ToListAsync();
        }

        public void SaveNewsList(List<Actualites> value)
        {
            dbConn.InsertAllAsync(value).Wait();
        }

        public void ReplaceNewsList(List<Actualites> value)
        {
            // Delete and insert share one transaction, so a failed insert keeps the old rows;
            // InsertAll gets false because it already runs inside this transaction.
            dbConn.RunInTransactionAsync(db =>
            {
                db.DeleteAll<Actualites>();
                db.InsertAll(value, false);
            }).Wait();
        }

        public void DeleteAllNews()
        {
            dbConn.QueryAsync<Actualites>("DELETE FROM Actualites").Wait();
        }

        public Task<List<Actualites>> GetNewsModelByPage(int skip, int take)
        {
            var langue = App.Language;
            return dbConn.Table<Actualites>().OrderByDescending(o => o.Date_Ac).Where(w => w.Lan == langue).Skip(skip).Take(take).ToListAsync();
        }
        
        public Task<List<Actualites>> GetNewsFavoriteModelByPage(int skip, int take)
        {
            var langue = App.Language;
            List<int> favoriteIds = new List<int>();
            // Blocks until the News favorites are read, collecting their ids for the filter below.
            foreach (var item in GetAllFavorieByType("News").Result)
            {
                favoriteIds.Add(item.Id);
            }

            // Skip and take apply after both filters, so skip 10 and take 10 give the 11th to 20th
            // favorite articles in the current language, newest first.
            return dbConn.Table<Actualites>().OrderByDescending(o => o.Date_Ac).Where(w => w.Lan == langue && favoriteIds.Contains(w.Id)).Skip(skip).Take(take).ToListAsync();
        }

        public Task<List<Publications>> GetPublicationsModelByPage(int skip, int take)
        {
            var langue = App.Language;
            return dbConn.Table<Publications>().OrderByDescending(o => o.Date_Ac).Where(w => w.Lan == langue).Skip(skip).Take(take).ToListAsync();
        }

        public Task<List<Publications>> GetAllPublicationsModel()
        {
            return dbConn.Table<Publications>().ToListAsync();
        }

        public void SavePublicationsList(List<Publications> value)
        {
            dbConn.InsertAllAsync(value).Wait();
        }

        public void DeleteAllPublications()
        {
            dbConn.QueryAsync<Actualites>("DELETE FROM Publications").Wait();
        }


        public Task<List<Annonces>> GetAllAnnoncesModel()
        {
            return dbConn.Table<Annonces>().ToListAsync();
        }

        public void SaveAnnoncesList(List<Annonces> value)
        {
            dbConn.InsertAllAsync(value).Wait();
        }

        public void DeleteAllAnnonces()
        {
            dbConn.QueryAsync<Actualites>("DELETE FROM Annonces").Wait();
        }

        public Task<List<Annonces>> GetAnnoncesModelByPage(int skip, int take)
        {
            var langue = App.Language;
            return dbConn.Table<Annonces>().OrderByDescending(o => o.Date_Ac).Where(w => w.Lan == langue).Skip(skip).Take(take).ToListAsync();
        }

        public Task<Parameter> GetParameter()
        {
            return dbConn.Table<Parameter>().FirstOrDefaultAsync();
        }

        /// <summary>
        /// Seeds the Id 1 row with French and notifications on only when the table is empty, then
        /// copies the stored language into App for later queries.
        /// </summary>
        public void CheckParameter()
        {
          var cnt=  dbConn.Table<Parameter>().CountAsync().Result;
            if (cnt==0)
            {
                var param = new Parameter
                {
                    Id = 1,
                    Langue = "fr",
                    Notif = true
                };

                dbConn.InsertAsync(param).Wait();
            }
            App.SetLanguage(GetParameter().Result.Langue);
        }

        public Task<TextAlignment> GetTextAlignment()
        {
            // The row must already exist. The language is lower-cased, so "AR" also gives End, and
            // any other language gives Start.
            var param = dbConn.Table<Parameter>().FirstOrDefaultAsync().Result;
            var langue = param.Langue.ToLower();

            if (langue == "ar")
            {
                return Task<TextAlignment>.Factory.StartNew(() => { return TextAlignment.End; });
            }
            else
            {
                return Task<TextAlignment>.Factory.StartNew(() => { return TextAlignment.Start; });
            }

        }

        public void SaveLanguage(string langue)
        {
            // Rebuilds the Id 1 row with the new language and the current Notif value, so only the
            // language changes.
            var param = new Parameter
            {
                Id = 1,
                Langue = langue,
                Notif = GetParameter().Result.Notif
            };

            dbConn.UpdateAsync(param).Wait();
        }

        public Task<Favorie> GetFavorie(int id,string type)
        {
            return dbConn.Table<Favorie>().Where(w=>w.Id==id&&w.TypeFavorie==type).FirstOrDefaultAsync();
        }
        public Task<List<Favorie>> GetAllFavorieByType(string type)
        {
            return dbConn.Table<Favorie>().Where(w => w.TypeFavorie == type).ToListAsync();
        }

        public void AddFavorieByType(dynamic item,string type)
        {
            Favorie fav = new Favorie
            {
                Id = item.Id,
                TypeFavorie = type
            };

            // The favorites page reads only the local table, so a news favorite needs a local
            // copy; it is saved only when none exists in the current language, and item must then
            // be an Actualites at runtime.
            if (type=="News")
            {
              var act= GetNewsModel(item.Id).Result;
                if (act ==null)
                {
                    List<Actualites> list = new List<Actualites>();
                    list.Add(item);
                    SaveNewsList(list);
                }
            }
            dbConn.InsertAsync(fav).Wait();
        }

        public void DeleteFavorieByType(int  id, string type)
        {
            Favorie fav = GetFavorie(id, type).Result;
            dbConn.DeleteAsync(fav).Wait();
        }
    }
}
