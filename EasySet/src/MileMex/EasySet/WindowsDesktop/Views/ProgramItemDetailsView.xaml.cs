using System.Windows;
using System.Windows.Controls;
using GalaSoft.MvvmLight.Messaging;
using MileMex.EasySet.WindowsDesktop.Models;
using MileMex.EasySet.WindowsDesktop.ViewModel;

namespace MileMex.EasySet.WindowsDesktop.Views
{
    /// <summary>
    /// The summary, wizard and advanced tabs of a program item, in the view model's tab order
    /// (0, 1, 2). The summary comes from the item's SummaryService, the lists from its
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
        /// open tab shows the point's summary or its list.
        /// </summary>
        private void ShowTab()
        {
            if (Details == null || Tabs.SelectedIndex < 0)
            {
                return;
            }
            Details.CurrentTabIndex = Tabs.SelectedIndex;
            if (Tabs.SelectedIndex == 0)
            {
                SubNameBox.Text = Details.SummaryService.SubName;
                NotesBox.Text = Details.SummaryService.GetNote();
                LiveValues.DataContext = Details.SummaryService.GetLiveData();
            }
            else if (Tabs.SelectedIndex == 1)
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
        /// ticked; the value the editor wrote to the model is then checked and written. A value
        /// taken can change the kind, limits and options of the other parameters, so the open
        /// list is then built again; a refused one stays in the list, marked.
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
                if (item.IsValid)
                {
                    ShowTab();
                }
            }
            finally
            {
                _changing = false;
            }
        }

        /// <summary>
        /// An empty name is ignored by ChangeSubName; the box then shows the name kept.
        /// </summary>
        private void SubNameBox_LostFocus(object sender, RoutedEventArgs e)
        {
            Details.SummaryService.ChangeSubName(SubNameBox.Text);
            SubNameBox.Text = Details.SummaryService.SubName;
        }

        private void NotesBox_LostFocus(object sender, RoutedEventArgs e)
        {
            Details.SummaryService.SetNote(NotesBox.Text);
        }

        private void ResetLiveData_Click(object sender, RoutedEventArgs e)
        {
            Details.SummaryService.ResetLiveData();
            LiveValues.DataContext = Details.SummaryService.GetLiveData();
        }

        private void StartLiveData_Click(object sender, RoutedEventArgs e)
        {
            Details.SummaryService.StartLiveData();
        }

        private void StopLiveData_Click(object sender, RoutedEventArgs e)
        {
            Details.SummaryService.StopLiveData();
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
