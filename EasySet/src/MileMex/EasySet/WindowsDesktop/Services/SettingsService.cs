/*
 * Provides one shared settings object, created lazily the first time Settings is read. Its
 * LanguageCollection lists seven selectable languages, each with a display name from resources and
 * a culture code.
 */
using System.Collections.ObjectModel;
using GalaSoft.MvvmLight;
using MileMex.EasySet.WindowsDesktop.Models;
using MileMex.EasySet.WindowsDesktop.Properties;

namespace MileMex.EasySet.WindowsDesktop.Services
{
    public class SettingsService
    {
        private static SettingsService settings;
        private ObservableCollection<LanguageModel> _languageCollection;

        static SettingsService()
        {
        }


        /// <summary>
        /// Creates the single instance on the first read; later reads return the same object.
        /// </summary>
        public static SettingsService Settings
        {
            get
            {
                if (settings == null)
                {
                    settings = new SettingsService();
                }
                return settings;
            }
        }

        /// <summary>
        /// Rebuilds the list on every read, so each caller gets a new collection with display names
        /// read from resources at that moment.
        /// </summary>
        public ObservableCollection<LanguageModel> LanguageCollection
        {
            get
            {
                return FillLanguageCollection();
            }
        }

        private ObservableCollection<LanguageModel> FillLanguageCollection()
        {
            _languageCollection = new ObservableCollection<LanguageModel>();

            // Index runs from 0 to 6 in list order, and Culture holds the culture name.
            _languageCollection.Add(new LanguageModel { Index = 0, Name = Core.Properties.Resources._101, Culture = "en-US" });
            _languageCollection.Add(new LanguageModel { Index = 1, Name = Core.Properties.Resources._102, Culture = "de-DE" });
            _languageCollection.Add(new LanguageModel { Index = 2, Name = Core.Properties.Resources._103, Culture = "zh-CN" });
            _languageCollection.Add(new LanguageModel { Index = 3, Name = Core.Properties.Resources._104, Culture = "fr-FR" });
            _languageCollection.Add(new LanguageModel { Index = 4, Name = Core.Properties.Resources._105, Culture = "es-ES" });
            _languageCollection.Add(new LanguageModel { Index = 5, Name = Core.Properties.Resources._106, Culture = "pt-PT" });
            _languageCollection.Add(new LanguageModel { Index = 6, Name = Core.Properties.Resources._107, Culture = "nl-NL" });

            return _languageCollection;
        }
    }
}
