namespace MileMex.EasySet.WindowsDesktop.Views {
    using System.Windows;
    using System.Windows.Controls;
    using MileMex.EasySet.WindowsDesktop.Services;
    using MileMex.EasySet.WindowsDesktop.ViewModel;
    
    
    /// <summary>
    /// GraphVeiw
    /// </summary>
    public partial class GraphVeiw : UserControl {

        public GraphVeiw() {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                GraphVeiw graphView = sender as GraphVeiw;
                if (graphView.Name == "FirstGraph")
                {
                    // On first load nothing is stored yet, so the existing DataContext is kept.
                    // A later load into a new control disposes its fresh view model and swaps in
                    // the one saved at unload; the same control reloaded keeps its own.
                    if (StorageProvider.firstGraphCopy != null && StorageProvider.firstGraphCopy != this.DataContext)
                    {
                        (this.DataContext as GraphViewModel).dispose();
                        // Clearing first makes the next assignment a real change.
                        this.DataContext = null;
                        this.DataContext = StorageProvider.firstGraphCopy;
                    }
                    (this.DataContext as GraphViewModel).StartTimer();
                }
                if (graphView.Name == "SecondGraph")
                {
                    if (StorageProvider.secondGraphCopy != null && StorageProvider.secondGraphCopy != this.DataContext)
                    {
                        (this.DataContext as GraphSecondViewModel).dispose();
                        this.DataContext = null;
                        this.DataContext = StorageProvider.secondGraphCopy;
                    }
                    (this.DataContext as GraphSecondViewModel).StartTimer();
                }
            }
            catch
            {
            }
        }

        private void UserControl_Unloaded(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                GraphVeiw graphView = sender as GraphVeiw;
                if (graphView.Name == "FirstGraph")
                {
                    // The static copy outlives this control, so the chart data survives being
                    // hidden. Only the names "FirstGraph" and "SecondGraph" are stored.
                    StorageProvider.firstGraphCopy = this.DataContext as GraphViewModel;
                }
                if (graphView.Name == "SecondGraph")
                {
                    StorageProvider.secondGraphCopy = this.DataContext as GraphSecondViewModel;
                }
            }
            catch
            {
            }
        }
    }
}
