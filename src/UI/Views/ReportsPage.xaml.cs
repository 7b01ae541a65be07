/*
 * Code-behind for a page whose WebContent web view shows reports. It decides whether Back should
 * step back in the web history or leave the page. Back can come from the hardware button or from a
 * BACK message. At a start page, leaving is handed to the view model with a GO_BACK message, and
 * load errors are reported with LOAD_ERROR.
 */
using System;
using Prism.Navigation;
using VistingDoctor.Data;
using VistingDoctor.UI.ViewModels;
using Xam.Plugin.WebView.Abstractions;
using Xamarin.Forms;

namespace VistingDoctor.UI.Views
{
	public partial class ReportsPage : BaseContentPage
	{
        public static string BACK = "BACK"; 
		bool canGoBack;
		string reports_ar,reports_en;
		bool hasError;
		public ReportsPage()
		{
			InitializeComponent();
            // The two language start URLs; reaching either counts as being at the root of the
            // report history.
            reports_ar = Constants.REPORTS_URL+"ar-SA";
            reports_en = Constants.REPORTS_URL+"en-US";

		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			// This subscription lasts only while the page is shown, because OnDisappearing removes
			// it.
			MessagingCenter.Subscribe<object>(this, BACK, o =>
			{
				if (canGoBack||WebContent.CanGoBack)
				{
					WebContent.GoBack();
				}
				else
				{
					MessagingCenter.Send<object>(this, ReportsPageViewModel.GO_BACK);
				}
			});
		}


		protected override void OnDisappearing()
		{
			base.OnDisappearing();
			MessagingCenter.Unsubscribe<object>(this, BACK);
		}

		protected override bool OnBackButtonPressed()
		{
			if (canGoBack || WebContent.CanGoBack)
			{
				WebContent.GoBack();
				return true;
			}
			else
			{
				return base.OnBackButtonPressed();
			}
		}
        		
		void Handle_OnContentLoaded(object sender, System.EventArgs e)
		{
			
		}
        void Handle_OnNavigationError(object sender, int e)
        {
			MessagingCenter.Send<object>(this,ReportsPageViewModel.LOAD_ERROR);
			hasError = true;
        }

        void Handle_OnNavigationStarted(object sender, Xam.Plugin.WebView.Abstractions.Delegates.DecisionHandlerDelegate e)
        {
        }

		void Handle_OnNavigationCompleted(object sender, string e)
		{
			// e is the loaded URL. For example, loading REPORTS_URL + "en-US" gives false, and any
			// other URL gives true.
			canGoBack = !(e == reports_ar || e == reports_en);
			// hasError is never reset, so after any navigation error this stays false on every
			// later completion.
			if(hasError){
				canGoBack = false;	
			}
			Console.Write("$$$$$$<<" +canGoBack);
		}
	}
}
