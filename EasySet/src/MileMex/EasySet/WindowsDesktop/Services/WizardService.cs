using System.Collections.Generic;
using System.Linq;
using MileMex.EasySet.WindowsDesktop.Models;

namespace MileMex.EasySet.WindowsDesktop.Services
{
    /// <summary>
    /// The wizard tab of a program item: its point's guided steps, in the wizard's order. A step
    /// that is also an advanced step gets the very model AdvancedService builds for it, so both
    /// tabs map points to models alike and an edit goes through AdvancedService.ChangeValue by
    /// the model's StepIndex. A step that is no parameter of the point (such as a jumper
    /// picture) becomes a SetupHelpItemModel.
    /// </summary>
    public class WizardService
    {
        #region Variables

        /// <summary>
        /// StepIndex of a help item, which has no advanced step.
        /// </summary>
        private const int NoStepIndex = -1;

        private ProgramItem _currentItem;
        private AdvancedService _advancedService;
        private List<SetupBaseItemModel> _wizardCollection;

        #endregion

        #region Constructor

        /// <summary>
        /// The wizard tab of currentItem, whose advanced tab advancedService serves.
        /// </summary>
        public WizardService(ProgramItem currentItem, AdvancedService advancedService)
        {
            _currentItem = currentItem;
            _advancedService = advancedService;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Rebuilds the wizard list from the point, with one entry per guided step in step order.
        /// It refills AdvancedService's shared list for this item first and takes its models from
        /// there. Without a wizard the list is left empty.
        /// </summary>
        public void FillWizardList()
        {
            _wizardCollection = new List<SetupBaseItemModel>();

            var wizard = _currentItem.Point.Wizard;
            if (wizard == null)
            {
                return;
            }

            _advancedService.FillAdvancedList();
            // FillAdvancedList keeps a null entry for a point kind it has no model for.
            var advancedItems = _advancedService.GetAdvancedCollection().Where(c => c != null).ToList();

            foreach (var step in wizard.WizardSteps)
            {
                Core.Data.Point point = step.Get();
                if (point == null)
                {
                    continue;
                }

                SetupBaseItemModel itemModel = null;
                if (!string.IsNullOrEmpty(point.Parameter))
                {
                    itemModel = advancedItems.FirstOrDefault(c => c.Parameter == point.Parameter);
                }
                if (itemModel == null)
                {
                    itemModel = new SetupHelpItemModel
                    {
                        Title = Core.Properties.Resources.ResourceManager.GetString(string.Format("_{0}", point.LangIndex)),
                        Help = Core.Properties.Resources.ResourceManager.GetString(string.Format("_{0}", point.HelpIndex)),
                        Parameter = string.Format("{0}", point.Parameter),
                        StepIndex = NoStepIndex,
                    };
                }
                _wizardCollection.Add(itemModel);
            }
        }

        /// <summary>
        /// Returns the list itself, not a copy, so a highlight set on an entry stays until the
        /// list is rebuilt. The first call builds it.
        /// </summary>
        public IEnumerable<SetupBaseItemModel> GetWizardCollection()
        {
            if (_wizardCollection == null)
            {
                FillWizardList();
            }
            return _wizardCollection;
        }

        #endregion
    }
}
