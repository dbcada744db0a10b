using System;
using System.Linq;
using System.Windows.Threading;
using GalaSoft.MvvmLight;
using MileMex.EasySet.Core.Hardware.Plugin;
using MileMex.EasySet.WindowsDesktop.Models;
using MileMex.EasySet.WindowsDesktop.Services;

namespace MileMex.EasySet.WindowsDesktop.ViewModel
{
    /// <summary>
    /// View model of the plugins page: the plugin of the open program, shown by PluginsMainView,
    /// or PluginsEmptyView when the program has none. While the main view is loaded a timer
    /// follows the open program, as opening a file, a template or the controller's configuration
    /// rebuilds CurrentController's lists.
    /// </summary>
    public class PluginsViewModel : ViewModelBase
    {
        #region Fields

        private const string PluginsEmptyView = "PluginsEmptyView";
        private const string PluginsMainView = "PluginsMainView";

        private readonly DispatcherTimer _timer;
        private ProgramItem _plugin;

        #endregion

        #region Constructor

        public PluginsViewModel()
        {
            _timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };
            _timer.Tick += OnTimer;
            _plugin = FindPlugin();
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// The plugin entry of the open program; null when the program has no plugin.
        /// </summary>
        public ProgramItem Plugin
        {
            get { return _plugin; }
        }

        /// <summary>
        /// The view PluginsTemplateSelector shows: "PluginsMainView" for a program with a plugin,
        /// else "PluginsEmptyView".
        /// </summary>
        public string ViewNameSelector
        {
            get { return _plugin == null ? PluginsEmptyView : PluginsMainView; }
        }

        /// <summary>
        /// True while the Next button of the main view has the focus; the page is then not
        /// refreshed, so it does not change under the user.
        /// </summary>
        public bool IsNextSelected { get; set; }

        #endregion

        #region Public Methods

        public void StartTimer()
        {
            _timer.Start();
        }

        public void StopTimer()
        {
            _timer.Stop();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Takes the plugin entry of the open program when it is another one than shown.
        /// </summary>
        private void OnTimer(object sender, EventArgs e)
        {
            if (IsNextSelected)
            {
                return;
            }

            ProgramItem plugin = FindPlugin();
            if (plugin != _plugin)
            {
                _plugin = plugin;
                RaisePropertyChanged("Plugin");
                RaisePropertyChanged("ViewNameSelector");
            }
        }

        /// <summary>
        /// CurrentController.Plugins always holds one entry; its point is a NoPlugin (type None)
        /// when the program has no plugin.
        /// </summary>
        private static ProgramItem FindPlugin()
        {
            ProgramItem item = CurrentController.Plugins.FirstOrDefault();
            Core.Hardware.Plugin.Plugin plugin = item?.Point as Core.Hardware.Plugin.Plugin;
            return plugin == null || plugin.type == Plugins.None ? null : item;
        }

        #endregion
    }
}
