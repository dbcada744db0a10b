using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using GalaSoft.MvvmLight.Messaging;
using MileMex.EasySet.WindowsDesktop.Models;
using MileMex.EasySet.WindowsDesktop.Services;

namespace MileMex.EasySet.WindowsDesktop
{
    /// <summary>
    /// The main window: the navigation tree of ProgramLocator.TreeItems and, beside it, the
    /// selected page through TreeTemplateSelector. Its DataContext is the MainViewModel, which
    /// opens and closes the popups.
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Id of the tree item that lists the points of the open program.
        /// </summary>
        private const int ProgramTreeItemId = 15;

        public MainWindow()
        {
            InitializeComponent();

            Tree.ItemsSource = ProgramLocator.TreeItems;
            MainContent.Content = ProgramLocator.SelectedTreeItem;

            CurrentController.ShowMenu = ShowMenu;
            CurrentController.OnCreated += ControllerCreated;
            ProgramLocator.ItemSelected = ItemSelected;
            Messenger.Default.Register<LoadSingleMessageModel>(this, SingleTemplateLoaded);
        }

        #region Tree

        /// <summary>
        /// The user picked a page or a point. A point selects the page that lists it, becomes its
        /// page's selected item (ProgramLocator.SelectedProgramItem) and the current item of the
        /// page's Items, which the program page shows.
        /// </summary>
        private void Tree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            var programItem = e.NewValue as ProgramItem;
            var treeItem = programItem == null
                ? e.NewValue as TreeItemModel
                : ProgramLocator.TreeItems.FirstOrDefault(c => c.Items != null && c.Items.Contains(programItem));
            if (treeItem == null)
            {
                return;
            }

            if (treeItem.Items != null)
            {
                foreach (var item in treeItem.Items)
                {
                    item.IsSelected = item == programItem;
                }
                CollectionViewSource.GetDefaultView(treeItem.Items).MoveCurrentTo(programItem);
            }
            ProgramLocator.TreeItems.SelectTreeItem(treeItem);
            ProgramLocator.ItemSelected?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// ProgramLocator.ItemSelected: the main area shows the selected page.
        /// </summary>
        private void ItemSelected(object sender, EventArgs e)
        {
            MainContent.Content = ProgramLocator.SelectedTreeItem;
        }

        /// <summary>
        /// CurrentController.ShowMenu: the code selected a page (HomeViewModel.ShowTreeMenuByIndex
        /// and the like, also from pool threads); the tree marks it and the main area shows it.
        /// </summary>
        private void ShowMenu(object sender, EventArgs e)
        {
            Dispatcher.Invoke(() =>
            {
                var treeItem = ProgramLocator.SelectedTreeItem;
                if (Tree.ItemContainerGenerator.ContainerFromItem(treeItem) is TreeViewItem container)
                {
                    container.IsSelected = true;
                }
                MainContent.Content = treeItem;
            });
        }

        /// <summary>
        /// CurrentController.OnCreated: a program was created or opened and its lists are new; the
        /// program page lists the new points.
        /// </summary>
        private void ControllerCreated(object sender, EventArgs e)
        {
            Dispatcher.Invoke(ListProgramItems);
        }

        /// <summary>
        /// A single-point template was loaded (StorageProvider.LoadTemplateSingle, on a pool
        /// thread). FillLists(true) has rebuilt the lists, so the program page lists the new points
        /// and the point that took the template is selected again, found by the texts the message
        /// carries.
        /// </summary>
        private void SingleTemplateLoaded(LoadSingleMessageModel message)
        {
            Dispatcher.Invoke(() =>
            {
                ListProgramItems();
                var treeItem = ProgramLocator.TreeItems.FirstOrDefault(c => c.Text == message.TreeItemName);
                var programItem = treeItem?.Items?.FirstOrDefault(c => c.Name == message.ProgramSelected);
                if (programItem == null)
                {
                    return;
                }
                programItem.IsSelected = true;
                CollectionViewSource.GetDefaultView(treeItem.Items).MoveCurrentTo(programItem);
                ProgramLocator.TreeItems.SelectTreeItem(treeItem);
                MainContent.Content = treeItem;
            });
        }

        /// <summary>
        /// Refills the program page's Items (the same collection, so the tree and the page follow)
        /// with the points of CurrentController's lists.
        /// </summary>
        private void ListProgramItems()
        {
            var programItems = ProgramLocator.TreeItems.First(c => c.Id == ProgramTreeItemId).Items;
            programItems.Clear();
            foreach (var programItem in CurrentController.GetAllItems())
            {
                programItems.Add(programItem);
            }
        }

        #endregion
    }
}
