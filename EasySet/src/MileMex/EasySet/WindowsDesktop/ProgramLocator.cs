/*
 * Holds the shared navigation tree in a static field and turns the current selection in it into a
 * route string or into the relative path of an HTML help page. InitTree must run first, because
 * every property and method reads the TreeItems field it sets. The selected tree item and selected
 * program item are recomputed on each access by searching the tree, so nothing is cached between
 * calls. HtmlPath picks a page from the selection and, when the HtmlAnchors setting is on,
 * getDynamicHtml adds an anchor built from the parameter highlighted in the wizard or advanced
 * view.
 */
using System;
using System.Linq;
using System.Text;
using MileMex.EasySet.WindowsDesktop.Models;

namespace MileMex.EasySet.WindowsDesktop
{
    public static class ProgramLocator
    {
            /// <summary>
            /// Shared by every member below; it stays null until InitTree assigns it, and the Route
            /// and HtmlPath guards treat null or empty as first-time load.
            /// </summary>
            public static TreeItemsCollection TreeItems;

            public static TreeItemModel SelectedTreeItem
            {
                get
                {
                    // The collection searches itself, and the search runs again on every get, so
                    // callers that read this property several times repeat the tree walk each
                    // time.
                    var selectedTreeItem = TreeItems.FindSelected(TreeItems);
                    if (selectedTreeItem != null)
                    {
                        return selectedTreeItem;
                    }
                    // Callers must check that a selection exists before reading this, since a
                    // missing selection throws instead of returning null.
                    throw new NullReferenceException();
                }
            }


            /// <summary>
            /// Unlike SelectedTreeItem, this returns null at any missing step: no tree, no selected
            /// tree item, no child list, or no child with IsSelected set.
            /// </summary>
            public static ProgramItem SelectedProgramItem
            {
                get
                {
                    if (TreeItems != null)
                    {
                        var treeItem = TreeItems.FindSelected(TreeItems);
                        if (treeItem != null)
                        {
                            if (treeItem.Items != null)
                            {
                                return treeItem.Items.FirstOrDefault(c => c.IsSelected);
                            }
                        }
                    }
                return null;
            }
            }

            public static string Route
            {
                get
                {
                    //nothing set. First time load default
                    if (TreeItems == null || !TreeItems.Any())
                    {
                        return "";
                    }
                    // A selected tree item without children is a leaf, so the route comes from the
                    // tree item itself rather than from a program item.
                    if (SelectedTreeItem.Items == null || !SelectedTreeItem.Items.Any())
                {
                    return SelectedTreeItem.GetRoute("");
                }
                    if (SelectedProgramItem != null)
                    {
                        // A program item's route is taken from its details object, not from the
                        // program item.
                        return SelectedProgramItem.PropgramItemDetails.GetRoute("");
                    }
                    return "";
                }
            }

            public static string HtmlPath()
            {
                //nothing set. First time load default
                if (TreeItems == null || !TreeItems.Any())
                {
                    return "home.html";
                }
                // Same leaf rule as Route: a tree item without children has its own page.
                if (SelectedTreeItem.Items == null || !SelectedTreeItem.Items.Any())
                {
                    return SelectedTreeItem.GetHtmlPath();
                }
                if (SelectedProgramItem != null)
                {
                    // When anchors are enabled, the page is chosen from the highlighted parameter
                    // instead of the program item's fixed page.
                    if (Properties.Settings.Default.HtmlAnchors)
                    {
                        return getDynamicHtml();
                    }  
                    return SelectedProgramItem.GetHtmlPath();
                }
                if (SelectedTreeItem.Items.Any())
                {
                    return SelectedTreeItem.GetHtmlPath();
                }
                return "home.html";
            }


            #region Private methods

            /// <summary>
            /// Branch order matters: "up" or "lock" is tested before "fu"/"co", which comes before
            /// "f", then "ts", then 'u', "al", 'l' and 'd', so an anchor matching several tests is
            /// routed by the first one. For example, "fu" anchors never reach the fan branch, and
            /// "al" anchors never reach the 'l' loop branch. Most branches read SetupItemValue from
            /// the wizard collection when CurrentTabIndex is 1 and from the advanced collection
            /// otherwise.
            /// </summary>
            private static string getDynamicHtml()
            {
                const string pathHvc = @"controller\tcx2\";
                //user paramters
                const string userParametersControl = "user-parameters-control.html";
                //time schedules
                const string timerSchedulesAnnual = "time-schedules-annual.html";
                //outputs
                const string outputFo  = "output-fo.html";
                const string outputFan = "output-fan.html";
                const string outputLeadLag = "output-lead-lag.html";
                //input
                const string inputUi = "input-ui.html";
                const string inputIi = "input-ii.html";
                const string inputVi = "input-vi.html";
                const string inputSpecial = "input-special.html";
                //control loop
                const string loopDigital = "control-loop-digital.html";
                const string loopPi = "control-loop-pi.html";
                const string alarmControlLoopSequence = "alarm-control-loop-sequence.html";
                const string alarmfeedbackOutput = "alarm-feedback-output.html";
                const string alarmHighLowLimit = "alarm-high-low-limit.html";
                const string alarmSetPointDeviation = "alarm-set-point-deviation.html";
                const string alarmRunTime = "alarm-run-time.html";
                const string alarmTimeoutCycleMode = "alarm-timeout-cycle-mode.html";
                // An empty parameter, which includes any tab index other than 1 or 2, skips all
                // branches and returns the program item's page with no anchor.
                var anchor = getParameter();
                if (anchor.Length > 0)
                {
                    // Spaces become underscores, so the only space removed later in the "ts"
                    // branch is the one that branch inserts itself.
                    anchor = anchor.Replace(' ', '_');
                    anchor = anchor.ToLower();
                    if (anchor.Contains("up") || anchor.Contains("lock"))
                    {
                        var fixedString = new StringBuilder(anchor);
                        //find the first character after the first space. If it is a number then it in an Adv parameter and we do not need to use the TCX2 folder.
                        if ("0123456789".Contains(fixedString[3]))
                        {
                            return SelectedProgramItem.GetHtmlPath() + "#" + anchor;
                        }
                        return pathHvc + userParametersControl+ "#" + anchor;
                    }
                    if (anchor.Contains("fu") || anchor.Contains("co")) //fu15 is the only U parameter that is different. 
                    {
                        return SelectedProgramItem.GetHtmlPath() + "#" + anchor;
                    }
                    if (anchor.Contains("f"))
                    {
                        var fixedString = new StringBuilder(anchor);
                        // The instance digit becomes '1', the anchor the output pages share.
                        fixedString[0] = '1';
                        anchor = fixedString.ToString();
                        int setupItemValue = 1;
                        if (SelectedProgramItem.PropgramItemDetails.CurrentTabIndex == 1)
                        {
                            // The output type is read from the second element of the collection
                            // (index 1), not the first as in the other branches.
                            setupItemValue = (int)SelectedProgramItem.PropgramItemDetails.WizardService.GetWizardCollection().ElementAt(1).SetupItemValue;

                        }
                        else
                        {
                            setupItemValue = (int)SelectedProgramItem.PropgramItemDetails.AdvancedService.GetAdvancedCollection().ElementAt(1).SetupItemValue;
                        }
                        // A setup value of 9 selects the lead-lag page; any other value falls
                        // through to the fan page.
                        if (setupItemValue == 9)
                        {
                            return pathHvc + outputLeadLag + "#" + anchor;
                        }
                        return pathHvc + outputFan+ "#" + anchor;
                    }
                    if (anchor.Contains("ts"))
                    {
                        var fixedString = new StringBuilder(anchor);
                        // When index 1 is a digit, the two leading characters collapse to a single
                        // '1': "12ts4" becomes "11ts4", then " 1ts4", and after the space is
                        // removed "1ts4". When only index 0 is a digit, it is replaced in place,
                        // so "3ts4" becomes "1ts4".
                        if ("0123456789".Contains(fixedString[1]))
                        {
                            fixedString[1] = '1';
                            fixedString[0] = ' ';
                        }
                        else
                        {
                            if ("0123456789".Contains(fixedString[0]))
                            {
                                fixedString[0] = '1';
                            }
                        }
                        anchor = fixedString.ToString().Replace(" ", "");
                        if (SelectedProgramItem.PropgramItemDetails.CurrentTabIndex == 1)
                        {
                            var timerSchedulesType =
                                SelectedProgramItem.PropgramItemDetails.WizardService.GetWizardCollection().First();
                            // A setup value of 6 on the first element sends the anchor to the
                            // annual schedule page; other values keep it on the program item's own
                            // page.
                            if ((int) timerSchedulesType.SetupItemValue == 6)
                            {
                                return pathHvc + timerSchedulesAnnual + "#" + anchor;
                            }
                            return SelectedProgramItem.GetHtmlPath() + "#" + anchor;                            
                        }
                        var timerSchedulesTypeAdv =
                            SelectedProgramItem.PropgramItemDetails.AdvancedService.GetAdvancedCollection().First();
                        if ((int) timerSchedulesTypeAdv.SetupItemValue == 6)
                        {
                            return pathHvc + timerSchedulesAnnual + "#" + anchor;
                        }
                        return SelectedProgramItem.GetHtmlPath() + "#" + anchor;
                    }
                    //if this is a legacy controller and an input type, send it to the correct page. 
                    if (anchor.Contains('u'))
                    {
                        var fixedString = new StringBuilder(anchor);
                        // Indexes 0 and 1 are overwritten unconditionally, so "12u" becomes "01u".
                        fixedString[0] = '0';
                        fixedString[1] = '1';
                        anchor = fixedString.ToString();
                        bool isCorD = false;
                        bool isRDRW = false;
                        int setupItemValue = 0;
                        if (SelectedProgramItem.PropgramItemDetails.CurrentTabIndex == 1)
                        {
                            // The Title match is tested first, so when both the Title and Help
                            // matches would hold, the item is treated as RDRW and not CorD.
                            if (SelectedProgramItem.PropgramItemDetails.WizardService.GetWizardCollection().First().Title == Core.Properties.Resources._4500)
                            {
                                isRDRW = true;
                            }
                            else if (SelectedProgramItem.PropgramItemDetails.WizardService.GetWizardCollection().First().Help == Core.Properties.Resources._2020)
                            {
                                isCorD = true;
                            }
                            // If the tab index is neither 1 nor 2, both flags stay false and the
                            // value stays 0, which leads to the universal input page.
                            setupItemValue = (int)SelectedProgramItem.PropgramItemDetails.WizardService.GetWizardCollection().First().SetupItemValue;
                        }
                        else if (SelectedProgramItem.PropgramItemDetails.CurrentTabIndex == 2)
                        {
                            if (SelectedProgramItem.PropgramItemDetails.AdvancedService.GetAdvancedCollection().First().Title == Core.Properties.Resources._4500)
                            {
                                isRDRW = true;
                            }
                            else if (SelectedProgramItem.PropgramItemDetails.AdvancedService.GetAdvancedCollection().First().Help == Core.Properties.Resources._2020)
                            {
                                isCorD = true;
                            }
                            setupItemValue = (int)SelectedProgramItem.PropgramItemDetails.AdvancedService.GetAdvancedCollection().First().SetupItemValue;
                        }
                        // Priority is CorD first (value 3 gives the special input page, anything
                        // else the VI page), then RDRW, then value 8, and finally the UI page as
                        // default.
                        if (isCorD)
                        {
                            if (setupItemValue == 3) //RG1
                            {
                                return pathHvc + inputSpecial + "#" + anchor;
                            }
                            return pathHvc + inputVi + "#" + anchor;
                        }
                        if (isRDRW)
                        {
                            return pathHvc + inputIi + "#" + anchor;
                        }
                        if (setupItemValue == 8)    //if thermistorII
                        {
                            return pathHvc + inputIi + "#" + anchor;
                        }
                        return pathHvc + inputUi + "#" + anchor;
                    }
                    if (anchor.Contains("al"))
                    {
                        // The first character becomes '1' even if it was not a digit.
                        anchor = replaceFirstNumber(anchor);
                        //find out the alarm type. 
                        int setupItemValue = 0;
                        if (SelectedProgramItem.PropgramItemDetails.CurrentTabIndex == 1)
                        {
                            setupItemValue = (int) SelectedProgramItem.PropgramItemDetails.WizardService.GetWizardCollection().First().SetupItemValue;

                        }
                        else if (SelectedProgramItem.PropgramItemDetails.CurrentTabIndex == 2)
                        {
                            setupItemValue =
                                (int)
                                    SelectedProgramItem.PropgramItemDetails.AdvancedService.GetAdvancedCollection()
                                        .First()
                                        .SetupItemValue;
                        }
                        // Case 0, the default case and a tab index other than 1 or 2 all break out
                        // of the switch and return the program item's page without any anchor.
                        switch (setupItemValue)
                        {
                            case 0:
                                break;
                            case 1: //high alarm loop
                                return pathHvc + alarmHighLowLimit + "#" + anchor;
                            case 2: //Set point deviation loop alarm
                                return pathHvc + alarmSetPointDeviation + "#" + anchor;
                            case 3: //Run time low running time alarm or high running time alarm 
                                return pathHvc + alarmRunTime + "#" + anchor;
                            case 4:
                            case 5:
                            case 6:
                                return pathHvc + alarmfeedbackOutput + "#" + anchor;
                            case 7: //loop sequence alarm. 
                                return pathHvc + alarmControlLoopSequence + "#" + anchor;
                            case 8://cycle mode alarm and timeout alarm.
                                return pathHvc + alarmTimeoutCycleMode + "#" + anchor;
                            default:
                                break;
                        }
                        return SelectedProgramItem.GetHtmlPath();
                    }
                    if (anchor.Contains('l'))
                    {
                        anchor = replaceFirstNumber(anchor);
                        // Everything from index 3 on is treated as the loop number; for example
                        // "2lp20" becomes "1lp20", giving "20".
                        var loopNumber = anchor.Substring(3);
                        if (loopNumber == "sp")
                        {
                            return SelectedProgramItem.GetHtmlPath() + "#" + anchor;
                        }
                        // Any suffix other than "sp" must be numeric, or int.Parse throws
                        // FormatException.
                        var number = int.Parse(loopNumber);
                        // Loops 9 to 15 use the PI page and 16 to 26 use the digital page, so "20"
                        // goes to the digital page, while numbers outside 9 to 26 stay on the
                        // program item's page.
                        if (number < 9 || number > 26)
                        {
                            return SelectedProgramItem.GetHtmlPath()+ "#" + anchor;
                        }
                        if (number < 16) //PI Loop
                        {
                        return pathHvc + loopPi + "#" + anchor;
                        }
                        return pathHvc + loopDigital + "#" + anchor;
                    }
                    if (anchor.Contains('d'))
                    {
                        anchor = replaceFirstNumber(anchor);
                        bool isADH  = false;
                        if (SelectedProgramItem.PropgramItemDetails.CurrentTabIndex == 1)
                        {
                            // The first element's SetupItemValue is unboxed as a bool here, unlike
                            // the integer casts in the other branches; a true value selects the
                            // output page.
                            isADH = (bool)SelectedProgramItem.PropgramItemDetails.WizardService.GetWizardCollection().First().SetupItemValue;

                        }
                        else if (SelectedProgramItem.PropgramItemDetails.CurrentTabIndex == 2)
                        {
                            isADH = (bool)SelectedProgramItem.PropgramItemDetails.AdvancedService.GetAdvancedCollection().First().SetupItemValue;
                        }
                        if (isADH)
                        {
                            return pathHvc + outputFo + "#" + anchor;
                        }
                        return SelectedProgramItem.GetHtmlPath() + "#" + anchor;
                    }

                    // IndexOfAny returning 0 means the first character is a digit, and only then
                    // is it replaced with '1'.
                    if (anchor.IndexOfAny(new[] { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9' }) == 0)
                    {
                        anchor = replaceFirstNumber(anchor);
                    }
                    return SelectedProgramItem.GetHtmlPath() + "#" + anchor;
                }
                return SelectedProgramItem.GetHtmlPath();
            }

            /// <summary>
            /// Replaces index 0 with '1' without checking it; the caller's string is left unchanged
            /// and a new string is returned.
            /// </summary>
            private static string replaceFirstNumber(string parameter)
            {
                var fixedString = new StringBuilder(parameter);
                fixedString[0] = '1';
                return fixedString.ToString();
            }

            /// <summary>
            /// Uses the first entry flagged IsSelected in the wizard collection (tab 1) or the
            /// advanced collection (tab 2), and returns "" when no entry is flagged or another tab
            /// is active.
            /// </summary>
            private static string getParameter()
            {
                if (SelectedProgramItem.PropgramItemDetails.CurrentTabIndex == 1)
                {
                    var wizardHighlight =
                        SelectedProgramItem.PropgramItemDetails.WizardService.GetWizardCollection()
                            .FirstOrDefault(x => x.IsSelected);
                    if (wizardHighlight != null)
                    {
                        return wizardHighlight.Parameter;
                    }
                }
                else if (SelectedProgramItem.PropgramItemDetails.CurrentTabIndex == 2)
                {
                    var wizardHighlight =
                        SelectedProgramItem.PropgramItemDetails.AdvancedService.GetAdvancedCollection()
                            .FirstOrDefault(x => x.IsSelected);
                    if (wizardHighlight != null)
                    {
                        return wizardHighlight.Parameter;
                    }
                }
                return "";
            }
            #endregion

            /// <summary>
            /// Must be called before any other member is read, since all of them use the field set
            /// here.
            /// </summary>
            public static void InitTree(TreeItemsCollection treeItems)
            {
                TreeItems = treeItems;
            }

            /// <summary>
            /// A public static field rather than an event, so any code can assign, replace or
            /// invoke it.
            /// </summary>
            public static EventHandler ItemSelected;
        }

}
