// Stand-in for the Telerik WPF controls the desktop program uses (RadWindow, RadButton,
// RadObservableCollection, the AddRange extension and the XAML namespace). It is not the vendor's
// library: each type is the plain WPF or collection type with only the members the program calls.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.telerik.com/2008/xaml/presentation", "Telerik.Windows.Controls")]

namespace Telerik.Windows
{
    /// <summary>
    /// The root namespace the desktop's views import.
    /// </summary>
    internal static class NamespaceAnchor
    {
    }
}

namespace Telerik.Windows.Controls
{
    /// <summary>
    /// A modal window of the program's popups.
    /// </summary>
    public class RadWindow : System.Windows.Window
    {
    }

    public class RadButton : System.Windows.Controls.Button
    {
    }
}

namespace Telerik.Windows.Data
{
    /// <summary>
    /// An observable collection that holds back its change notifications while suspended and
    /// raises one reset when resumed.
    /// </summary>
    public class RadObservableCollection<T> : ObservableCollection<T>
    {
        private bool suspended;

        public RadObservableCollection()
        {
        }

        public RadObservableCollection(IEnumerable<T> collection) : base(collection)
        {
        }

        public void SuspendNotifications()
        {
            suspended = true;
        }

        public void ResumeNotifications()
        {
            suspended = false;
            OnPropertyChanged(new PropertyChangedEventArgs("Count"));
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (!suspended)
                base.OnCollectionChanged(e);
        }

        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (!suspended)
                base.OnPropertyChanged(e);
        }
    }
}

namespace Telerik.Windows.Diagrams.Core
{
    public static class ExtensionMethods
    {
        public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            foreach (T item in items)
                collection.Add(item);
        }
    }
}
