/*
 * A ListView that requests the next page when the final item of the final group appears. The
 * constructor subscribes to ItemAppearing, and the handler checks the appearing item before
 * running NextPageCommand with a null parameter.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows.Input;
using Xamarin.Forms;

namespace SellaNia.UI.CustomControls
{
	public class PagingListView : ListView
	{
		public static readonly BindableProperty NextPageCommandProperty = 
			BindableProperty.Create(nameof(NextPageCommand), 
									typeof(ICommand), 
									typeof(PagingListView));
		
		public ICommand NextPageCommand
		{
			get => (ICommand)GetValue(NextPageCommandProperty);
			set => SetValue(NextPageCommandProperty, value);
		}


		public static readonly BindableProperty ItemsPerPageProperty = 
			BindableProperty.Create(nameof(ItemsPerPage), 
									typeof(int), 
									typeof(PagingListView));
		
		public int ItemsPerPage 
		{
			get => (int)GetValue(ItemsPerPageProperty);
			set => SetValue(ItemsPerPageProperty, value);
		}
		
		public PagingListView()
		{
			ItemAppearing += PagingListView_ItemAppearing;
		}

		private void PagingListView_ItemAppearing(object sender, ItemVisibilityEventArgs e)
		{
			var list = ItemsSource as IList;
			
			// This expects grouped data, because the last element of ItemsSource is itself cast to
			// IList. With a flat list of non-list items the cast yields null, and nothing runs.
			var lastGroup = list?[list.Count - 1] as IList;
			
			// A last group shorter than ItemsPerPage triggers no request; for example, with
			// ItemsPerPage 20 and 12 items in the last group, no call is made.
			if(lastGroup != null && lastGroup.Count > 0 && 
				e.Item == lastGroup[lastGroup.Count - 1] && 
				lastGroup.Count >= ItemsPerPage && NextPageCommand != null && 
				NextPageCommand.CanExecute(null))
				NextPageCommand.Execute(null);
		}
	}
}
