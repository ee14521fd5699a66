/*
 * Extension methods that let a ListView fetch pages from a Xuni cursor collection view:
 * SetPageSize stores one page size shared by every list, so it must be called first, and
 * LoadItemsOnDemand requests the first page at once and the next page whenever the last loaded
 * item appears.
 */
using System;
using Xamarin.Forms;
using Xuni.CollectionView;

namespace Mobile.Press.CustomControls
{
    public static class ListViewEx
    {
        static int PageSize { get; set; }

        public static void SetPageSize(this ListView listView, int pageSize)
        {
            PageSize = pageSize;
        }

        public static void LoadItemsOnDemand<T>(this ListView listview,
            XuniCursorCollectionView<T> collectionView) where T : class
        {
            listview.ItemAppearing += (object s, ItemVisibilityEventArgs e) =>
            {
                if (collectionView.IndexOf(e.Item as T) == collectionView.Count - 1
                    && collectionView.HasMoreItems == true)
                {
                    // Means last item number is the last item is loaded
                    // So this is the right time to load more items
                    collectionView.LoadMoreItemsAsync(PageSize);
                }
            };
            if (collectionView.HasMoreItems == true)
            {
                collectionView.LoadMoreItemsAsync(PageSize);
            }
        }
    }
}
