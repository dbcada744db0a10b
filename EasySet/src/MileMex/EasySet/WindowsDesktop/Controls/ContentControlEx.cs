using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace MileMex.EasySet.WindowsDesktop.Controls
{
    /// <summary>
    /// A ContentControl whose ContentTemplateSelector is asked again when the content reports a
    /// property change, so a view model that changes what it shows (PopupViewModel.PopupType,
    /// PluginsViewModel.ViewNameSelector) gets the matching view. A plain ContentControl asks the
    /// selector only when the content object itself is replaced. The chosen template is set as
    /// ContentTemplate, and only when it differs from the one shown, so other changes keep the
    /// view as it is.
    /// </summary>
    public class ContentControlEx : ContentControl
    {
        protected override void OnContentChanged(object oldContent, object newContent)
        {
            if (oldContent is INotifyPropertyChanged oldNotifier)
            {
                oldNotifier.PropertyChanged -= Content_PropertyChanged;
            }
            if (newContent is INotifyPropertyChanged newNotifier)
            {
                newNotifier.PropertyChanged += Content_PropertyChanged;
            }

            base.OnContentChanged(oldContent, newContent);
            SelectTemplate();
        }

        private void Content_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // View models may raise changes from pool threads.
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.BeginInvoke(new Action(SelectTemplate));
                return;
            }
            SelectTemplate();
        }

        /// <summary>
        /// Without a selector or content the ContentTemplate is left to whoever set it.
        /// </summary>
        private void SelectTemplate()
        {
            if (ContentTemplateSelector == null || Content == null)
            {
                return;
            }

            DataTemplate template = ContentTemplateSelector.SelectTemplate(Content, this);
            if (template != ContentTemplate)
            {
                ContentTemplate = template;
            }
        }
    }
}
