// Stand-in for Xuni.CollectionView, the paged collection behind the app's lists: that package is
// not served here. Only the members that the app calls.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;

namespace Xuni.CollectionView
{
    /// <summary>
    /// A list filled page by page: each page is asked for with the token that the previous page
    /// returned (null for the first), and its items are appended, raising collection changes.
    /// </summary>
    public abstract class XuniCursorCollectionView<T> : ObservableCollection<T>
    {
        private string _pageToken;

        /// <summary>True until a page comes back empty.</summary>
        public bool HasMoreItems { get; private set; } = true;

        protected abstract Task<Tuple<string, IReadOnlyList<T>>> GetPageAsync(string pageToken, int? count = null);

        public async Task LoadMoreItemsAsync(int count)
        {
            // Tells the UI thread's context that a load is under way, as an async void method does.
            var context = SynchronizationContext.Current;
            context?.OperationStarted();
            try
            {
                var page = await GetPageAsync(_pageToken, count);
                _pageToken = page.Item1;
                HasMoreItems = page.Item2.Count > 0;
                foreach (var item in page.Item2)
                {
                    Add(item);
                }
            }
            finally
            {
                context?.OperationCompleted();
            }
        }
    }
}
