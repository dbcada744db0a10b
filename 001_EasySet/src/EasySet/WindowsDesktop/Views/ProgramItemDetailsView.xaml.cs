using System.Windows;
using System.Windows.Controls;
using GalaSoft.MvvmLight.Messaging;
using MileMex.EasySet.WindowsDesktop.Models;
using MileMex.EasySet.WindowsDesktop.ViewModel;

namespace MileMex.EasySet.WindowsDesktop.Views
{
    /// <summary>
    /// The wizard and advanced tabs of a program item. The first tab of the control is the view
    /// model's wizard tab (1), the second its advanced tab (2). The lists come from the item's
    /// WizardService and AdvancedService, and an edited parameter is written to the point through
    /// AdvancedService.ChangeValue by its StepIndex.
    /// </summary>
    public partial class ProgramItemDetailsView : UserControl
    {
        private bool _changing;

        public ProgramItemDetailsView()
        {
            InitializeComponent();
        }

        private ProgramItemDetailsViewModel Details
        {
            get { return DataContext as ProgramItemDetailsViewModel; }
        }

        /// <summary>
        /// The same view shows the next program item when the selection moves on.
        /// </summary>
        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            TemplateButtons.Visibility = ProgramLocator.SelectedProgramItem != null && ProgramLocator.SelectedProgramItem.PropgramItemDetails == Details
                ? Visibility.Visible : Visibility.Collapsed;
            ShowTab();
        }

        /// <summary>
        /// SelectionChanged also bubbles up from the lists and combo boxes inside the tabs; only
        /// the tab control's own change opens a tab.
        /// </summary>
        private void Tabs_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.OriginalSource == Tabs)
            {
                ShowTab();
            }
        }

        /// <summary>
        /// Opening a tab rebuilds its list from the point (CurrentTabIndex does that), and the
        /// list of the open tab is shown.
        /// </summary>
        private void ShowTab()
        {
            if (Details == null || Tabs.SelectedIndex < 0)
            {
                return;
            }
            Details.CurrentTabIndex = Tabs.SelectedIndex + 1;
            if (Tabs.SelectedIndex == 0)
            {
                WizardList.ItemsSource = Details.WizardService.GetWizardCollection();
            }
            else
            {
                AdvancedList.ItemsSource = Details.AdvancedService.GetAdvancedCollection();
            }
        }

        /// <summary>
        /// Runs when an editor of the highlighted parameter is left, picks an option or is
        /// ticked; the value the editor wrote to the model is then checked and written.
        /// </summary>
        private void Editor_ValueChanged(object sender, RoutedEventArgs e)
        {
            var item = (sender as ContentControl)?.Content as SetupBaseItemModel;
            if (item == null || Details == null || _changing)
            {
                return;
            }
            // The change re-reads the list, whose new options raise SelectionChanged here again.
            _changing = true;
            try
            {
                Details.AdvancedService.ChangeValue(item.StepIndex, item.SetupItemValue);
            }
            finally
            {
                _changing = false;
            }
        }

        /// <summary>
        /// Opens the single template popup named by the button's Tag for the selected point.
        /// </summary>
        private void TemplateButton_Click(object sender, RoutedEventArgs e)
        {
            Messenger.Default.Send(new NotificationMessage((string)((Button)sender).Tag));
        }
    }
}
