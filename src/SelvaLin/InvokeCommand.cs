/*
 * Runs a Revit ribbon command in one of three ways: directly by command id, by tab name plus
 * button automation name, or by keyword matching on a tab name and a push button's class name. The
 * id overload is where the other two end up; it tries the external-command helper first and then
 * the built-in command handler. The name-based overloads walk the Autodesk.Windows ribbon tree
 * under ComponentManager.Ribbon with a recursive search that descends into row, fold, list and
 * split containers. The keyword overload first finds a button through the Revit UI API and then
 * looks up the Autodesk.Windows item with the same name to get its id. Each overload returns false
 * rather than throwing when it finds nothing.
 */
using Autodesk.Revit.UI;
using Autodesk.Windows;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SelvaLin
{
    public class InvokeCommand
    {
        /// <summary>
        /// Returns true as soon as one of the two services accepts the id. A null or empty id gives
        /// false, as does an id that neither service can execute.
        /// </summary>
        public static bool Invoke(string cmdId)
        {
            if (string.IsNullOrEmpty(cmdId))
                return false;

            //check in the list of external commands. 
            if (UIFrameworkServices.ExternalCommandHelper.CanExecute(cmdId))
            {
                UIFrameworkServices.ExternalCommandHelper.executeExternalCommand(cmdId);
                return true;
            }

            //normal command:
            if (UIFrameworkServices.CommandHandlerService.canExecute(cmdId))
            {
                UIFrameworkServices.CommandHandlerService.invokeCommandHandler(cmdId);
                return true;
            }

            return false;
        }

        /// <summary>
        /// tabName is compared with RibbonTab.Name and commandName with a button's AutomationName.
        /// A lookup that finds nothing yields a null id, which the first overload turns into false.
        /// </summary>
        public static bool Invoke(string tabName, string commandName)
        {
            if (!string.IsNullOrEmpty(tabName) &&
                !string.IsNullOrEmpty(commandName))
            {
                string commandId = GetCommandRevitId(tabName, commandName);
                return Invoke(commandId);
            }
            return false;
        }

        /// <summary>
        /// Each keyword list is an all-must-match substring test using case-sensitive
        /// String.Contains. An empty list matches every tab or every push button. For example,
        /// tabKeyWords ["Add", "Tools"] accepts a tab whose AutomationName is "Add-Ins Tools" but
        /// rejects "Add-Ins". Tabs are tried in ribbon order until one yields a push button that
        /// can also be found by name in that tab's Autodesk.Windows panels.
        /// </summary>
        public static bool Invoke(UIApplication _uiapp, List<string> tabKeyWords, List<string> classKeyWords)
        {
            Autodesk.Revit.UI.RibbonItem? foundItem = null;
            foreach (Autodesk.Windows.RibbonTab item in ComponentManager.Ribbon.Tabs)
            {
                string TabNmae = item.AutomationName;
                bool bContain = true;
                foreach (string KeyWord in tabKeyWords)
                {
                    if (!TabNmae.Contains(KeyWord))
                    {
                        bContain = false;
                        break;
                    }
                }
                if (!bContain)
                    continue;

                // Reset for each tab so that a match from an earlier tab, which could not be
                // mapped, does not carry over.
                foundItem = null;
                List<Autodesk.Revit.UI.RibbonPanel> ribbonPanels;
                try
                {
                    // The tab's AutomationName is passed as the tab name the Revit API expects.
                    ribbonPanels = _uiapp.GetRibbonPanels(TabNmae);
                }
                catch (Autodesk.Revit.Exceptions.ArgumentException)
                {
                    // Built-in tabs are not reachable by name through the API; move on.
                    continue;
                }
                foreach (Autodesk.Revit.UI.RibbonPanel ribbonPanel in ribbonPanels)
                {
                    foreach (Autodesk.Revit.UI.RibbonItem item2 in ribbonPanel.GetItems())
                    {
                        SearchRibbonButton(item2, classKeyWords, ref foundItem);
                        if (foundItem != null)
                            break;
                    }
                    if (foundItem != null)
                        break;
                }
                // A tab with no matching push button is skipped, and the next tab that passes the
                // keyword test is tried.
                if (foundItem == null)
                {
                    continue;
                }
                // The Revit API button's Name is compared with AutomationName in the
                // Autodesk.Windows tree. If no such button exists in this tab, the outer loop
                // moves on to the next tab.
                string text = foundItem!.Name!;
                Autodesk.Windows.RibbonItem? ribbonItem = null;
                foreach (Autodesk.Windows.RibbonPanel item2 in item.Panels)
                {
                    foreach (Autodesk.Windows.RibbonItem item3 in item2.Source.Items)
                    {
                        SearchRibbonButton(item3, text, ref ribbonItem);
                        if (ribbonItem != null)
                        {
                            return Invoke(ribbonItem.Id);
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the Id of the first button, in panel and item order, whose AutomationName equals
        /// commandName inside the tab whose Name equals tabName. Returns null when no tab or button
        /// matches.
        /// </summary>
        private static string? GetCommandRevitId(string tabName, string commandName)
        {
            Autodesk.Windows.RibbonItem? foundItem = null;
            foreach (RibbonTab item in ComponentManager.Ribbon.Tabs)
            {
                if (item.Name != tabName)
                    continue;
                foreach (Autodesk.Windows.RibbonPanel item2 in item.Panels)
                {
                    foreach (var item3 in item2.Source.Items)
                    {
                        SearchRibbonButton(item3, commandName, ref foundItem);
                        if (foundItem != null)
                        {
                            return foundItem.Id;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Recursively searches one Autodesk.Windows ribbon item. Types are compared exactly with
        /// GetType(), so only an item whose runtime type is RibbonButton is compared by name.
        /// RibbonListButton and RibbonSplitButton go to the container branch and are searched
        /// through their Items. Any other type is neither matched nor searched. Within one call
        /// tree, a later match overwrites an earlier one in retItem.
        /// </summary>
        private static void SearchRibbonButton(Autodesk.Windows.RibbonItem curItem, string commandName, ref Autodesk.Windows.RibbonItem? retItem)
        {
            if (curItem.GetType() == typeof(Autodesk.Windows.RibbonButton))
            {
                Autodesk.Windows.RibbonButton ribbonButton = curItem as Autodesk.Windows.RibbonButton;

                if (ribbonButton != null && ribbonButton.AutomationName == commandName)
                {
                    retItem = curItem;
                }
            }
            else
            {
                RibbonItemCollection? itemCol = null;

                if (curItem.GetType() == typeof(Autodesk.Windows.RibbonRowPanel) || curItem.GetType() == typeof(Autodesk.Windows.RibbonFoldPanel))
                {
                    // A RibbonFoldPanel that does not cast to RibbonRowPanel ends the search of
                    // this item without descending into it.
                    Autodesk.Windows.RibbonRowPanel ribbonRowPanel = curItem as Autodesk.Windows.RibbonRowPanel;
                    if (ribbonRowPanel == null) return;
                    itemCol = ribbonRowPanel.Items;
                }
                else if (curItem.GetType() == typeof(Autodesk.Windows.RibbonListButton) ||
                    curItem.GetType() == typeof(Autodesk.Windows.RibbonSplitButton))
                {
                    RibbonListButton ribbonListButton =
                                 curItem as RibbonListButton;

                    if (ribbonListButton == null) return;
                    itemCol = ribbonListButton.Items;
                }

                if (itemCol != null)
                    foreach (Autodesk.Windows.RibbonItem item2 in itemCol)
                    {
                        SearchRibbonButton(item2, commandName, ref retItem);
                    }

            }
        }

        /// <summary>
        /// Applies the same recursion to Revit API items. A PushButton matches when its ClassName
        /// contains every keyword. Radio groups pass on their toggle buttons, and pulldown or split
        /// buttons pass on their push buttons. Other item types end the search. As in the other
        /// overload, a later match overwrites an earlier one.
        /// </summary>
        private static void SearchRibbonButton(Autodesk.Revit.UI.RibbonItem curItem, List<string> classKeyWords, ref Autodesk.Revit.UI.RibbonItem? retItem)
        {
            if (curItem.ItemType == Autodesk.Revit.UI.RibbonItemType.PushButton)
            {
                Autodesk.Revit.UI.PushButton? button = curItem as Autodesk.Revit.UI.PushButton;

                if (button != null)
                {
                    string strClassName = button.ClassName;
                    bool bContain = true;
                    foreach (string KeyWord in classKeyWords)
                    {
                        if (!strClassName.Contains(KeyWord))
                        {
                            bContain = false;
                            break;
                        }
                    }
                    if (bContain)
                        retItem = curItem;
                }
            }
            else
            {
                List<Autodesk.Revit.UI.RibbonItem?> items = new();
                if (curItem.ItemType == Autodesk.Revit.UI.RibbonItemType.RadioButtonGroup)
                {
                    Autodesk.Revit.UI.RadioButtonGroup? buttonGroup = curItem as Autodesk.Revit.UI.RadioButtonGroup;
                    if (buttonGroup != null)
                        foreach (Autodesk.Revit.UI.ToggleButton button in buttonGroup.GetItems())
                        {
                            items.Add(button);
                        }
                }
                else if (curItem.ItemType == Autodesk.Revit.UI.RibbonItemType.PulldownButton ||
                         curItem.ItemType == Autodesk.Revit.UI.RibbonItemType.SplitButton)
                {
                    Autodesk.Revit.UI.PulldownButton? button = curItem as Autodesk.Revit.UI.PulldownButton;
                    if (button != null)
                        foreach (Autodesk.Revit.UI.PushButton button2 in button.GetItems())
                        {
                            items.Add(button2);
                        }
                }
                foreach (Autodesk.Revit.UI.RibbonItem? item2 in items)
                {
                    SearchRibbonButton(item2, classKeyWords, ref retItem);
                }
            }
        }
    }
}
