/*
 * Drives the hotkey page of the options window: a WPF tab with an Enable/Disable list and twelve
 * hotkey slots whose key text the user can retype. Loading reads the slots from the live registry
 * through GetHotKeys or from a saved profile. InitializeHotkeyControls and ShowHotkeyList then
 * make hkSettings, wndhkSettings and suppHotKeySettings refer to one HotKeySettings object, blank
 * the slots no display supports and fill the controls. Each KeyUp handler passes its box text to
 * ProcessHotKeyCustomText, which validates it and writes it into that object. OnHotKeysApply
 * pushes flagged slots through IgfxDH.DataHandler and posts window messages, while OnHotKeysCancel
 * rewinds to the hotkeysBackup clone taken by BackupCurrentSettings.
 */
using GfxUI.CustomControls;
using GfxUI.DataHandler;
using igfxDHNLib;
using MetroIntelGenericUIFramework.Common;
using MetroIntelGenericUIFramework.CustomControls;
using MetroIntelGenericUIFramework.UserControls;
using MetroIntelGenericUIFramework.ViewModels;
using Resources;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace GfxUI.Options
{
    /// <summary>
    /// Interaction logic for HotKeyManagerTab.xaml
    /// </summary>
    public partial class HotkeyManagerTab : UserControl
    {
        /// <summary>
        /// Pairs a key text with a slot's string ID. InitializeHotkeyControls creates one entry per
        /// slot in HotKeyMap, seeds both properties with empty strings and compares them with the
        /// values in wndhkSettings.
        /// </summary>
        public class HotkeyMapCollection
        {
            /// <summary>
            /// Key text recorded for a slot; it is compared against HotKeys[i].CurrentActionID.
            /// </summary>
            public string MapKeyAction
            {
                get;
                set;
            }

            /// <summary>
            /// Slot name recorded for a slot; it is compared against HotKeys[i].StringID.
            /// </summary>
            public string MapKeyString
            {
                get;
                set;
            }
        };

        /// <summary>
        /// number of hotkeys handled by the tab
        /// </summary>
        private const uint MAX_HOTKEY_COUNT = 12;

        /// <summary>
        /// index returned when no hotkey has changed
        /// </summary>
        private const uint INVALID_HOTKEY_INDEX = 13;

        /// <summary>
        /// Posted through Settings.PostMessageToEM by OnHotKeysApply and OnHotKeysCancel, once per
        /// call, when at least one slot was written to the hotkey registry.
        /// </summary>
        private const uint WM_HOTKEY_RECONFIG = 1036;
        /// <summary>
        /// Posted by OnHotKeysApply whenever the enable flag in wndhkSettings is 0, whether or not
        /// any slot changed.
        /// </summary>
        private const uint WM_DISABLE_HOTKEY_INITIALIZE = 1065;
        /// <summary>
        /// Posted with a wParam of 1 by OnHotKeysApply only when hotkeys are enabled and no slot
        /// was written; when slots were written, the reconfig message is the only one sent.
        /// </summary>
        private const uint WM_ENABLE_HOTKEY_INITIALIZE = 1066;

        #region private member variables
        /// <summary>
        /// pointer to the main parent window
        /// </summary>
        public MainWindow parentWnd = null;

        /// <summary>
        /// hotkey mapping array to check for the changed hot key
        /// </summary>
        public HotkeyMapCollection[] HotKeyMap = null;

        /// <summary>
        /// hotkeymapped textbox pointer for each hotkey
        /// current size is 12 for 12 hotkeys
        /// </summary>
        public HotKeyTextBox[] HotKeyTxtBox = null;

        /// <summary>
        /// Backup the hotkey settings before editing in options
        /// Used for cancel
        /// </summary>
        public HotKeySettings hotkeysBackup;

        /// <summary>
        /// store hotkey settings using class HotKeySettings
        /// current hotkey settings read from registry
        /// </summary>
        public HotKeySettings hkSettings;

        /// <summary>
        /// store hotkey settings using class HotKeySettings
        /// hot key settings read from registry
        /// Used to save back settings into registry
        /// </summary>
        public HotKeySettings wndhkSettings;

        /// <summary>
        /// stores the values read from the registry
        /// hot key values could be default value or customised value
        /// </summary>
        public HotKeySettings suppHotKeySettings = null;

        /// <summary>
        /// indicates if the hotkeylist is initialized
        /// can be used to indicate 
        /// status of hotkey and the initialization
        /// </summary>
        public static bool bInitialize = false;

        /// <summary>
        /// indicates if an update is triggered from DTCMdata
        /// </summary>
        public bool bDtcmCall = false;

        /// <summary>
        /// to check the count for supported hotkeys
        /// </summary>
        private uint uiHotkeysCustomizationCount = 0;

        #endregion

        #region public member variables
        /// <summary>
        /// options main page used for common option menu functions
        /// options menu status changes shall be fed to common class
        /// </summary>
        public OptionsMainPage OptionsMainPage { get; set; }
        #endregion

        #region public functions
        /// <summary>
        /// description: constructor
        ///     sets corresponding labels for the controls
        /// </summary>
        /// <param name="optionsMainPage"></param>
        /// <returns></returns>
        public HotkeyManagerTab(OptionsMainPage optionsMainPage)
        {
            // bInitialize is static, so every instance of the tab shares it. Clearing it before
            // Init below keeps the value-changed callback from flagging Apply/Cancel while the
            // default item is selected.
            bInitialize = false;

            // Every status update from this tab goes through OptionsMainPage, so it has to be set
            // before any handler can run.
            OptionsMainPage = optionsMainPage;
            InitializeComponent();
            // Restricts touch panning on the profile combo box to vertical movement.
            comboBoxProfile.SetCurrentValue(ScrollViewer.PanningModeProperty, PanningMode.VerticalOnly);

            //Populate the strings
            string headingLabel = Utils.LoadResource("EnableHotkeys");
            // The tooltip is four resource strings joined in this order, with no separator added.
            string tooltip = Utils.LoadResource("TT_ManageHotkeys_1") + Utils.LoadResource("TT_ManageHotkeys_2") + Utils.LoadResource("TT_ManageHotkeys_3") + Utils.LoadResource("HotkeyInfo");

            // Index 0 is Enable and index 1 is Disable. Init below selects index 0 first. The rest
            // of the class compares the selected text against these same resource strings, so the
            // displayed text is the enable state.
            ObservableCollection<string> comboBoxItems = new ObservableCollection<string>
            {
                Utils.LoadResource("Enable"),
                Utils.LoadResource("Disable")
            };

            // HotKeys default value is Enabled
            listManageHotkeys.Init(headingLabel, comboBoxItems, comboBoxItems.Count, comboBoxItems[0], listManageHotkeysValueChanged);

            // Attaches the combined tooltip to the list, then fits the list to its column width.
            ToolTipManager.SetToolTip(listManageHotkeys, tooltip);
            listManageHotkeys.ResizeToColumnWidth();

            // Caption text for the profile selector.
            txtProfile.Text = Utils.LoadResource("ProfileSelect");

            // An empty HotKeySettings that InitializeHotkeyControls later replaces with
            // wndhkSettings. It has to be non-null, because InitializeHotkeyControls skips all of
            // its work when hkSettings is null.
            hkSettings = new HotKeySettings();

            // From here on, selection changes count as user edits and enable the Apply/Cancel
            // buttons in listManageHotkeysValueChanged.
            bInitialize = true;
        }

        /// <summary>
        /// Description: on customize window loaded fill all details from registry for hotkeys
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HotkeyManagerLoaded(object sender, RoutedEventArgs e)
        {
            // Load Options icon
            imgOptions.Source = (System.Windows.Media.ImageSource)global::Resources.GfxImages.GetImageSource("Options_icon");

            // Init Profile Combo
            ProfileUtils.InitializeProfileCombobox(ref comboBoxProfile, true);
            // Syncs the options page's profile selection to ProfileUtils' current-settings name
            // before InitialiseControls reads the selected name back from OptionsMainPage, so the
            // first load always shows live settings.
            OptionsMainPage.UpdateProfileComboSelectedItem(ProfileUtils.CurrentSettingsName);

            // Loads the hotkey data for the selected profile and fills the slot rows.
            // ShowHotkeyList already applies the orientation layout at its end, and the check
            // below applies it once more.
            InitialiseControls();

            // Landscape shows the image column and gives the content a wider second column.
            // Portrait collapses the image and zeroes that column.
            if (MainWindow.IsLandscape)
                LandscapeUI();
            else
                PortraitUI();
        }

        /// <summary>
        /// Description: updates the restore defaults button
        /// </summary>
        /// <param name=""></param>
        public void UpdateRestoreButton()
        {
            //if a changed hotkey matches a default value show the restore defaults button
            if (listManageHotkeys != null &&
                  listManageHotkeys.CurrentSelected() != null &&
                  listManageHotkeys.CurrentSelected().Equals(Utils.LoadResource("Disable")))
            {
                // With hotkeys disabled, Restore Defaults is always offered, because OnRestore
                // selects Enable again.
                OptionsMainPage.UpdateRestoreDefaultStatus(true);
            }
            else
            {
                // Cleared first, then turned back on by the loop below only when some slot differs
                // from its default.
                OptionsMainPage.UpdateRestoreDefaultStatus(false);
                // When enabled, Restore Defaults is offered only if some slot differs from its
                // default. wndhkSettings stays null until the hotkeys are first read.
                for (uint uiCount = 0; uiCount < MAX_HOTKEY_COUNT; uiCount++)
                {
                    // For example, a slot whose CurrentActionID holds a user entry while
                    // DefaultActionID holds the shipped text differs, and the loop stops there.
                    // Slots blanked by ShowHotkeyList have both values null, which compare equal
                    // and never turn the button on.
                    if ((wndhkSettings != null) &&
                        (wndhkSettings.HotKeys[uiCount].CurrentActionID != wndhkSettings.HotKeys[uiCount].DefaultActionID))
                    {
                        OptionsMainPage.UpdateRestoreDefaultStatus(true);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Description: update the radio button of enabled hotkeys
        /// </summary>
        /// <param name="enable"></param>
        public void UpdateEnableHotkeyRadioButton(int enable)
        {
            // Cleared so the selection below is not counted as a user edit. Any value other than
            // 1, such as 0 or 2, selects Disable and disables both slot panels.
            bInitialize = false;
            if (enable == 1)
            {
                listManageHotkeys.Select(Utils.LoadResource("Enable"));
                ShowHotkeyControls(true);
            }
            else
            {
                listManageHotkeys.Select(Utils.LoadResource("Disable"));
                ShowHotkeyControls(false);
            }
            bInitialize = true;
            // Apply/Cancel is flagged after every call, even when the selection did not change.
            OptionsMainPage.UpdateApplyCancelSaveButtonStatus(true);
        }

        /// <summary>
        /// Description: landscape ui
        /// </summary>
        /// <param name=""></param>
        public void LandscapeUI()
        {
            // Landscape shows the image column, and columns 0 and 2 of both grids share their
            // space 1 to 1.5, so column 2 gets 60 percent of what those two columns split.
            gridImage.Visibility = Visibility.Visible;

            contentGrid.ColumnDefinitions[0].Width = new GridLength(1, GridUnitType.Star);
            contentGrid.ColumnDefinitions[2].Width = new GridLength(1.5, GridUnitType.Star);
            mainContentGrid.ColumnDefinitions[0].Width = new GridLength(1, GridUnitType.Star);
            mainContentGrid.ColumnDefinitions[2].Width = new GridLength(1.5, GridUnitType.Star);

            // Rows are split 4.5 : 3 : 2.5. That sums to 10, giving rows 0, 1 and 2 shares of 45,
            // 30 and 25 percent.
            contentGrid.RowDefinitions[0].Height = new GridLength(4.5, GridUnitType.Star);
            contentGrid.RowDefinitions[1].Height = new GridLength(3, GridUnitType.Star);
            contentGrid.RowDefinitions[2].Height = new GridLength(2.5, GridUnitType.Star);

            // Unlike PortraitUI, this does not set the row of spColumn1Row1. That row is left as
            // FillHotkey10 chose it: 0 when the graphics slot is hidden, 1 when it is shown.
            Grid.SetColumn(spColumn1Row1, 1);
            Grid.SetColumnSpan(spColumn1Row0, 2);
            Grid.SetColumnSpan(spHkRestoreDefaults, 1);
            Grid.SetRow(spColumn0Controls, 1);
        }

        /// <summary>
        /// Description: portrait ui
        /// </summary>
        /// <param name=""></param>
        public void PortraitUI()
        {
            // Portrait collapses the image and gives column 2 a fixed zero width in both grids, so
            // nothing placed there takes space.
            gridImage.Visibility = Visibility.Collapsed;

            contentGrid.ColumnDefinitions[0].Width = new GridLength(1.5, GridUnitType.Star);
            contentGrid.ColumnDefinitions[2].Width = new GridLength(0);
            mainContentGrid.ColumnDefinitions[0].Width = new GridLength(1.5, GridUnitType.Star);
            mainContentGrid.ColumnDefinitions[2].Width = new GridLength(0);

            // Rows are split 0.6 : 1.4 : 1. Out of 3 units, that is 20, about 46.7 and about 33.3
            // percent.
            contentGrid.RowDefinitions[0].Height = new GridLength(0.6, GridUnitType.Star);
            contentGrid.RowDefinitions[1].Height = new GridLength(1.4, GridUnitType.Star);
            contentGrid.RowDefinitions[2].Height = new GridLength(1, GridUnitType.Star);

            // spColumn1Row1 moves to column 0, below the left-hand controls that now sit in row 0,
            // and Restore Defaults spans two columns.
            Grid.SetColumn(spColumn1Row1, 0);
            Grid.SetColumnSpan(spColumn1Row0, 1);
            Grid.SetColumnSpan(spHkRestoreDefaults, 2);
            Grid.SetRow(spColumn0Controls, 0);
            // Always puts spColumn1Row1 in row 1, overriding the row 0 that FillHotkey10 sets when
            // the graphics slot is hidden.
            Grid.SetRow(spColumn1Row1, 1);
        }

        /// <summary>
        /// Description: check if the hotkey is already existing
        ///              if existing throw error
        /// </summary>
        /// <param name="hotKey"></param>
        /// <returns></returns>
        public bool IsHotKeyAlreadyRegistered(string hotKey)
        {
            // Starts as registered; only a full pass without a match turns the result false.
            bool bResult = true;

            uint uiCount = 0;
            // Compares the typed text with every slot's CurrentActionID in suppHotKeySettings and
            // skips null values, which are the slots ShowHotkeyList blanked. The comparison is
            // ordinal, so different letter case counts as a different hotkey.
            for (uiCount = 0; uiCount < MAX_HOTKEY_COUNT; uiCount++)
            {
                if (suppHotKeySettings.HotKeys[uiCount].CurrentActionID != null)
                {
                    if (hotKey == suppHotKeySettings.HotKeys[uiCount].CurrentActionID)
                        break;
                }
            }

            //Not registered so far
            if (uiCount == MAX_HOTKEY_COUNT)
            {
                // uiCount reaches MAX_HOTKEY_COUNT only when all twelve slots were checked without
                // a break. ProcessHotKeyCustomText calls this only after GetChangedHotkeyIndex
                // found that the edited slot's value differs from the text, so the edited slot
                // never matches itself.
                bResult = false;
            }

            return bResult;
        }

        /// <summary>
        /// Description: check if the hotkey contains modifiers
        ///              any one modifier is to be used for hotkeys
        /// </summary>
        /// <param name="hotKey"></param>
        /// <returns></returns>
        public bool DoesHotkeyContainsProperModifiers(string hotKey)
        {
            // Needs at least two of the three modifier strings: Ctrl with Shift, Ctrl with Alt, or
            // Alt with Shift. A single modifier fails. Each test is a substring search of the
            // whole text, so a modifier string appearing anywhere, even inside a key name, counts.
            bool bResult = false;
            bool bModifierAlt = hotKey.Contains(Utils.LoadResource("HotkeyModifierAltKey"));
            bool bModifierShift = hotKey.Contains(Utils.LoadResource("HotkeyModifierShiftKey"));
            bool bModifierCtrl = hotKey.Contains(Utils.LoadResource("HotkeyModifierControlKey"));

            if ((bModifierCtrl == true && bModifierShift != false) ||
                (bModifierCtrl == true && bModifierAlt != false) ||
                (bModifierAlt != false && bModifierShift != false))
            {
                bResult = true;
            }

            return bResult;
        }

        /// <summary>
        /// find the index if the hotkey is changed
        /// compare the changed hotkey in the original stored values
        /// </summary>
        /// <param name="hKeyAction"></param>
        /// <param name="hKeyString"></param>
        /// <returns></returns>
        public uint GetChangedHotkeyIndex(string hKeyAction, string hKeyString)
        {
            // Starts at INVALID_HOTKEY_INDEX (13), above every valid slot index from 0 to 11;
            // callers read 13 as "nothing changed".
            uint iChangedIndexKey = INVALID_HOTKEY_INDEX;
            for (uint iCount = 0; iCount < MAX_HOTKEY_COUNT; iCount++)
            {
                // A null hKeyString skips every pass, so the result stays 13. This is the case for
                // slots blanked as unsupported.
                if (hKeyString != null)
                {
                    // The first slot in hkSettings with this StringID is reported only when its
                    // stored text differs from the new text. Retyping the current combination
                    // therefore returns 13 and is ignored.
                    if (hkSettings.HotKeys[iCount].StringID == hKeyString)
                    {
                        if (hkSettings.HotKeys[iCount].CurrentActionID != hKeyAction)
                        {
                            iChangedIndexKey = iCount;
                            break;
                        }
                    }
                }
            }

            return iChangedIndexKey;
        }

        /// <summary>
        /// Description: throw invalid format hotkey error message
        /// </summary>
        /// <param name="hKeyIndex"></param>
        /// <param name="e"></param>
        void HotKeyCustomTextErrorMessageBox(uint hKeyIndex, KeyEventArgs e)
        {
            // Restore wrongly modified key status inside the hotkey TextBox. To keep it consistent with the saved hotkeys
            SetBackupRegisteredKey(hKeyIndex, e);

            //To ensure that Dialog is modal to mainwindow and not to the option window under confliugration
            FocusManager.SetFocusedElement(Application.Current.MainWindow, Application.Current.MainWindow);

            // The message is three resource strings joined in order. The box is modal to this
            // control, centred on its owner, with a single OK button.
            string strDialog = Utils.LoadResource("HotkeyErrorMessage") + Utils.LoadResource("HotkeyEnterAgain") + Utils.LoadResource("HotkeyInfo");

            GfxMessageBoxResult messageBoxResult = GfxMessageBoxControl.ShowDialogMe(this, WindowStartupLocation.CenterOwner, strDialog, Settings.GetAppName(), GfxMessageBoxImage.Error, GfxMessageBoxButton.OK, new System.Collections.Generic.List<string>() { Utils.LoadResource("OK") });

            ((TextBox)e.Source).Focus();
        }

        /// <summary>
        /// Description: process validation of custom text
        ///              modified hotkey is to be modifier+keys
        ///              between strings is to be the delimiter (">")
        /// </summary>
        /// <param name="modifiedHKey"></param>
        /// <param name="hKeyIndex"></param>
        /// <param name="e"></param>
        bool ProcessHotKeyCustomText(string modifiedHKey, uint hKeyIndex, KeyEventArgs e)
        {
            // Stays false on every rejection path; only a valid, changed and unused combination
            // sets it.
            bool bHotKeyTextChanged = false;

            // Nothing is validated or stored until InitializeHotkeyControls has built HotKeyMap
            // and hkSettings holds slots.
            if (HotKeyMap != null && hkSettings != null &&
                hkSettings.HotKeys != null)
            {
                // The text is split on '>' with empty pieces dropped, so text shaped like
                // modifier>modifier>key gives three pieces. The split runs before the Tab/Return
                // test below, which returns false without any dialog, so moving focus or
                // confirming never raises an error.
                string[] splitDelimiters = { ">" };
                string[] arrOfCharsFromHotKey = modifiedHKey.Split(splitDelimiters, StringSplitOptions.RemoveEmptyEntries);

                //if User has not yet finalized entering modifiermkey, return
                if (Key.Tab == e.Key || Key.Return == e.Key)
                    return false;

                // A space is rejected unless the text contains "Num ", which lets key names with
                // that prefix through. The test looks at the whole text, so once "Num " appears,
                // other spaces are accepted as well.
                if (modifiedHKey.Contains(" ") && !modifiedHKey.Contains("Num "))//we can handle the Num key spaces
                {
                    HotKeyCustomTextErrorMessageBox(hKeyIndex, e);
                    return bHotKeyTextChanged;
                }
                // Exactly three pieces are accepted. "X>Y" has two pieces and fails, as do four
                // pieces; "X>Y>Z" passes this check.
                if (arrOfCharsFromHotKey.Length <= 2 || arrOfCharsFromHotKey.Length > 3)
                {
                    HotKeyCustomTextErrorMessageBox(hKeyIndex, e);
                    return bHotKeyTextChanged;
                }
                // Two of the three modifier strings must appear; see
                // DoesHotkeyContainsProperModifiers.
                if (!DoesHotkeyContainsProperModifiers(modifiedHKey))
                {
                    HotKeyCustomTextErrorMessageBox(hKeyIndex, e);
                    return bHotKeyTextChanged;
                }

                // The edited slot is found by its StringID rather than its index, so the index
                // written below is the first slot in hkSettings with that name. An unsupported
                // slot has a null StringID, so the result is 13 and nothing is stored.
                uint uiChangedIndexString = GetChangedHotkeyIndex(modifiedHKey, suppHotKeySettings.HotKeys[hKeyIndex].StringID);

                //Text has been modified
                if (uiChangedIndexString != INVALID_HOTKEY_INDEX)
                {
                    // A combination already held by any slot is refused. The box is reset from
                    // suppHotKeySettings, focus moves to the main window, and an error dialog is
                    // shown.
                    if (IsHotKeyAlreadyRegistered(modifiedHKey))
                    {
                        // Restore wrongly modified key status inside the hotkey TextBox. To keep it consistent with the saved hotkeys
                        SetBackupRegisteredKey(hKeyIndex, e);

                        //To ensure that Dialog is modal to mainwindow and not to the option window under confliugration
                        FocusManager.SetFocusedElement(Application.Current.MainWindow, Application.Current.MainWindow);

                        // The message is the already-registered text followed by the enter-again
                        // prompt; the box is modal to this control with one OK button.
                        string strDialog = Utils.LoadResource("HotkeyAlreadyRegistered") + Utils.LoadResource("HotkeyEnterAgain");

                        GfxMessageBoxResult messageBoxResult = GfxMessageBoxControl.ShowDialogMe(this, WindowStartupLocation.CenterOwner, strDialog, Settings.GetAppName(), GfxMessageBoxImage.Error, GfxMessageBoxButton.OK, new System.Collections.Generic.List<string>() { Utils.LoadResource("OK") });

                        ((TextBox)e.Source).Focus();
                    }
                    else
                    {
                        // Accepted: the slot is flagged and its text recorded so that
                        // OnHotKeysApply writes it to the registry later.
                        bHotKeyTextChanged = true;

                        // OnHotKeysApply reads IsChanged from suppHotKeySettings when it picks the
                        // slots to write.
                        suppHotKeySettings.HotKeys[uiChangedIndexString].IsChanged = true;
                        hkSettings.HotKeys[uiChangedIndexString].IsChanged = true;
                        OptionsMainPage.UpdateRestoreDefaultStatus(true);

                        // HotKeyTxtBox holds HotKeyTextBox objects created in
                        // InitializeHotkeyControls, not the named boxes in the layout, so this
                        // records the last key without touching what is shown.
                        HotKeyTxtBox[uiChangedIndexString].KeyCode = e.Key;
                        // After the load paths the three settings references name one object, so
                        // these three writes set the same slot.
                        hkSettings.HotKeys[uiChangedIndexString].CurrentActionID = modifiedHKey;
                        suppHotKeySettings.HotKeys[uiChangedIndexString].CurrentActionID = modifiedHKey;
                        wndhkSettings.HotKeys[uiChangedIndexString].CurrentActionID = modifiedHKey;
                        // Recomputes Restore Defaults from wndhkSettings. This can turn it off
                        // again when the new text equals the default, overriding the true set
                        // above.
                        UpdateRestoreButton();
                        OptionsMainPage.UpdateApplyCancelSaveButtonStatus(true);
                    }
                }
            }
            // True only when the text was accepted and stored; the KeyUp handlers do not use the
            // value.
            return bHotKeyTextChanged;
        }

        /// <summary>
        /// Puts the slot's last accepted text from suppHotKeySettings back into its visible box.
        /// Index 9 maps to HotkeyTextBox10 and index 10 to HotkeyTextBox11; 11 and higher fall to
        /// default and leave every box unchanged.
        /// </summary>
        void SetBackupRegisteredKey(uint hKeyIndex, KeyEventArgs e)
        {
            if (e.Key != Key.Tab)
            {
                switch (hKeyIndex)
                {
                    case 0:
                        HotkeyTextBox1.Text = suppHotKeySettings.HotKeys[hKeyIndex].CurrentActionID;
                        break;

                    case 1:
                        HotkeyTextBox2.Text = suppHotKeySettings.HotKeys[hKeyIndex].CurrentActionID;
                        break;

                    case 2:
                        HotkeyTextBox3.Text = suppHotKeySettings.HotKeys[hKeyIndex].CurrentActionID;
                        break;

                    case 3:
                        HotkeyTextBox4.Text = suppHotKeySettings.HotKeys[hKeyIndex].CurrentActionID;
                        break;

                    case 4:
                        HotkeyTextBox5.Text = suppHotKeySettings.HotKeys[hKeyIndex].CurrentActionID;
                        break;

                    case 5:
                        HotkeyTextBox6.Text = suppHotKeySettings.HotKeys[hKeyIndex].CurrentActionID;
                        break;

                    case 6:
                        HotkeyTextBox7.Text = suppHotKeySettings.HotKeys[hKeyIndex].CurrentActionID;
                        break;

                    case 7:
                        HotkeyTextBox8.Text = suppHotKeySettings.HotKeys[hKeyIndex].CurrentActionID;
                        break;

                    case 8:
                        HotkeyTextBox9.Text = suppHotKeySettings.HotKeys[hKeyIndex].CurrentActionID;
                        break;

                    case 9:
                        HotkeyTextBox10.Text = suppHotKeySettings.HotKeys[hKeyIndex].CurrentActionID;
                        break;

                    case 10:
                        HotkeyTextBox11.Text = suppHotKeySettings.HotKeys[hKeyIndex].CurrentActionID;
                        break;

                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// event for opening keyboard on mouse capture
        /// capture called to allow review of invalid hotkey details
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HotKeyTextBox_MouseCapture(object sender, MouseEventArgs e)
        {
            // sender is the clicked box. If it is not a HotKeyTextBox, focus is left alone, but
            // the keyboard may still open.
            HotKeyTextBox hotKeyTextBox = sender as HotKeyTextBox;
            // Preferences are read again on every mouse capture, so a change to the keyboard
            // setting applies on the next click.
            Preferences prefInfo = new Preferences();
            prefInfo.GetPreferences();

            // Show virtual keyboard if void KB preference is true.
            if (Convert.ToBoolean(prefInfo.PrefInfo.bShowVirtualKeyBorad) &&
                prefInfo.IsOsWin8AndAbove())
            {
                // Opened only when the preference is set and Preferences reports Windows 8 or
                // later.
                Utils.OpenVirtualKeyBoard();
            }

            if (null != hotKeyTextBox)
            {
                // Focusing the box sends the following key releases to its KeyUp handler.
                hotKeyTextBox.Focus();
            }
        }

        /// <summary>
        /// event on mouse press of key on hotkey textbox 1
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HotKeyTextBox1_KeyUp(object sender, KeyEventArgs e)
        {
            // Ignore modifier keys
            if (e.Key == Key.U || e.Key == Key.LWin || e.Key == Key.LeftShift || e.Key == Key.RightShift)
            {
                // Releasing Key.U, LWin or either Shift key returns at once, so the box text is
                // not validated on those keys.
                return;
            }

            // The whole box text as it stands after the key release is validated, not the single
            // key.
            TextBox textBox = e.Source as TextBox;
            string modifiedHKey = textBox.Text;

            // Escape reverts to hotkeysBackup, the snapshot from the last BackupCurrentSettings
            // call, not to the last accepted edit, and moves focus to the main window.
            if (e.Key == Key.Escape)
            {
                // Focus out from list viewer.
                FocusManager.SetFocusedElement(Application.Current.MainWindow, Application.Current.MainWindow);

                // Restore saved key in the text box.
                HotkeyTextBox1.Text = hotkeysBackup.HotKeys[0].CurrentActionID;
            }
            else
            {
                // Slot 0. ProcessHotKeyCustomText updates the settings and the buttons itself, so
                // its result is ignored.
                ProcessHotKeyCustomText(modifiedHKey, 0, e);
            }
        }

        /// <summary>
        /// event on mouse press of key on hotkey textbox 2
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HotKeyTextBox2_KeyUp(object sender, KeyEventArgs e)
        {
            // Ignore modifier keys
            if (e.Key == Key.U || e.Key == Key.LWin || e.Key == Key.LeftShift || e.Key == Key.RightShift)
            {
                return;
            }

            TextBox textBox = e.Source as TextBox;
            string modifiedHKey = textBox.Text;

            // Escape restores slot 1 from the backup snapshot.
            if (e.Key == Key.Escape)
            {
                // Focus out from list viewer.
                FocusManager.SetFocusedElement(Application.Current.MainWindow, Application.Current.MainWindow);

                // Restore saved key in the text box.
                HotkeyTextBox2.Text = hotkeysBackup.HotKeys[1].CurrentActionID;
            }
            else
            {
                // Slot 1; same flow as HotKeyTextBox1_KeyUp.
                ProcessHotKeyCustomText(modifiedHKey, 1, e);
            }
        }

        /// <summary>
        /// event on mouse press of key on hotkey textbox 3
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HotKeyTextBox3_KeyUp(object sender, KeyEventArgs e)
        {
            // Ignore modifier keys
            if (e.Key == Key.U || e.Key == Key.LWin || e.Key == Key.LeftShift || e.Key == Key.RightShift)
            {
                return;
            }

            TextBox textBox = e.Source as TextBox;
            string modifiedHKey = textBox.Text;

            if (e.Key == Key.Escape)
            {
                // Focus out from list viewer.
                FocusManager.SetFocusedElement(Application.Current.MainWindow, Application.Current.MainWindow);

                // Restore saved key in the text box.
                HotkeyTextBox3.Text = hotkeysBackup.HotKeys[2].CurrentActionID;
            }
            else
            {
                // Slot 2; same flow as HotKeyTextBox1_KeyUp.
                ProcessHotKeyCustomText(modifiedHKey, 2, e);
            }
        }

        /// <summary>
        /// event on mouse press of key on hotkey textbox 4
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HotKeyTextBox4_KeyUp(object sender, KeyEventArgs e)
        {
            // Ignore modifier keys
            if (e.Key == Key.U || e.Key == Key.LWin || e.Key == Key.LeftShift || e.Key == Key.RightShift)
            {
                return;
            }

            TextBox textBox = e.Source as TextBox;
            string modifiedHKey = textBox.Text;

            if (e.Key == Key.Escape)
            {
                // Focus out from list viewer.
                FocusManager.SetFocusedElement(Application.Current.MainWindow, Application.Current.MainWindow);

                // Restore saved key in the text box.
                HotkeyTextBox4.Text = hotkeysBackup.HotKeys[3].CurrentActionID;
            }
            else
            {
                // Slot 3, whose row FillHotkey4 also hides when IsS3DSupported returns false.
                ProcessHotKeyCustomText(modifiedHKey, 3, e);
            }
        }

        /// <summary>
        /// event on mouse press of key on hotkey textbox 5
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HotKeyTextBox5_KeyUp(object sender, KeyEventArgs e)
        {
            // Ignore modifier keys
            if (e.Key == Key.U || e.Key == Key.LWin || e.Key == Key.LeftShift || e.Key == Key.RightShift)
            {
                return;
            }

            TextBox textBox = e.Source as TextBox;
            string modifiedHKey = textBox.Text;

            if (e.Key == Key.Escape)
            {
                // Focus out from list viewer.
                FocusManager.SetFocusedElement(Application.Current.MainWindow, Application.Current.MainWindow);

                // Restore saved key in the text box.
                HotkeyTextBox5.Text = hotkeysBackup.HotKeys[4].CurrentActionID;
            }
            else
            {
                // Slot 4; same flow as HotKeyTextBox1_KeyUp.
                ProcessHotKeyCustomText(modifiedHKey, 4, e);
            }
        }

        /// <summary>
        /// event on mouse press of key on hotkey textbox 6
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HotKeyTextBox6_KeyUp(object sender, KeyEventArgs e)
        {
            // Ignore modifier keys
            if (e.Key == Key.U || e.Key == Key.LWin || e.Key == Key.LeftShift || e.Key == Key.RightShift)
            {
                return;
            }

            TextBox textBox = e.Source as TextBox;
            string modifiedHKey = textBox.Text;

            if (e.Key == Key.Escape)
            {
                // Focus out from list viewer.
                FocusManager.SetFocusedElement(Application.Current.MainWindow, Application.Current.MainWindow);

                // Restore saved key in the text box.
                HotkeyTextBox6.Text = hotkeysBackup.HotKeys[5].CurrentActionID;
            }
            else
            {
                // Slot 5; same flow as HotKeyTextBox1_KeyUp.
                ProcessHotKeyCustomText(modifiedHKey, 5, e);
            }
        }

        /// <summary>
        /// event on mouse press of key on hotkey textbox 7
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HotKeyTextBox7_KeyUp(object sender, KeyEventArgs e)
        {
            // Ignore modifier keys
            if (e.Key == Key.U || e.Key == Key.LWin || e.Key == Key.LeftShift || e.Key == Key.RightShift)
            {
                return;
            }

            TextBox textBox = e.Source as TextBox;
            string modifiedHKey = textBox.Text;

            if (e.Key == Key.Escape)
            {
                // Focus out from list viewer.
                FocusManager.SetFocusedElement(Application.Current.MainWindow, Application.Current.MainWindow);

                // Restore saved key in the text box.
                HotkeyTextBox7.Text = hotkeysBackup.HotKeys[6].CurrentActionID;
            }
            else
            {
                // Slot 6; same flow as HotKeyTextBox1_KeyUp.
                ProcessHotKeyCustomText(modifiedHKey, 6, e);
            }
        }

        /// <summary>
        /// event on mouse press of key on hotkey textbox 8
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HotKeyTextBox8_KeyUp(object sender, KeyEventArgs e)
        {
            // Ignore modifier keys
            if (e.Key == Key.U || e.Key == Key.LWin || e.Key == Key.LeftShift || e.Key == Key.RightShift)
            {
                return;
            }

            TextBox textBox = e.Source as TextBox;
            string modifiedHKey = textBox.Text;

            if (e.Key == Key.Escape)
            {
                // Focus out from list viewer.
                FocusManager.SetFocusedElement(Application.Current.MainWindow, Application.Current.MainWindow);

                // Restore saved key in the text box.
                HotkeyTextBox8.Text = hotkeysBackup.HotKeys[7].CurrentActionID;
            }
            else
            {
                // Slot 7; same flow as HotKeyTextBox1_KeyUp.
                ProcessHotKeyCustomText(modifiedHKey, 7, e);
            }
        }

        /// <summary>
        /// event on mouse press of key on hotkey textbox 9
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HotKeyTextBox9_KeyUp(object sender, KeyEventArgs e)
        {
            // Ignore modifier keys
            if (e.Key == Key.U || e.Key == Key.LWin || e.Key == Key.LeftShift || e.Key == Key.RightShift)
            {
                return;
            }

            TextBox textBox = e.Source as TextBox;
            string modifiedHKey = textBox.Text;

            if (e.Key == Key.Escape)
            {
                // Focus out from list viewer.
                FocusManager.SetFocusedElement(Application.Current.MainWindow, Application.Current.MainWindow);

                // Restore saved key in the text box.
                HotkeyTextBox9.Text = hotkeysBackup.HotKeys[8].CurrentActionID;
            }
            else
            {
                // Slot 8; same flow as HotKeyTextBox1_KeyUp.
                ProcessHotKeyCustomText(modifiedHKey, 8, e);
            }
        }

        /// <summary>
        /// event on mouse press of key on hotkey textbox 10
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HotKeyTextBox10_KeyUp(object sender, KeyEventArgs e)
        {
            // Ignore modifier keys
            if (e.Key == Key.U || e.Key == Key.LWin || e.Key == Key.LeftShift || e.Key == Key.RightShift)
            {
                return;
            }

            TextBox textBox = e.Source as TextBox;
            string modifiedHKey = textBox.Text;

            if (e.Key == Key.Escape)
            {
                // Focus out from list viewer.
                FocusManager.SetFocusedElement(Application.Current.MainWindow, Application.Current.MainWindow);

                // Restore saved key in the text box.
                HotkeyTextBox10.Text = hotkeysBackup.HotKeys[9].CurrentActionID;
            }
            else
            {
                // Slot 9, the same slot that FillHotkey10 shows in HotkeyTextblockGR.
                ProcessHotKeyCustomText(modifiedHKey, 9, e);
            }
        }

        /// <summary>
        /// event on mouse press of key on hotkey textbox 11
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HotKeyTextBox11_KeyUp(object sender, KeyEventArgs e)
        {
            // Ignore modifier keys
            if (e.Key == Key.U || e.Key == Key.LWin || e.Key == Key.LeftShift || e.Key == Key.RightShift)
            {
                return;
            }

            TextBox textBox = e.Source as TextBox;
            string modifiedHKey = textBox.Text;

            if (e.Key == Key.Escape)
            {
                // Focus out from list viewer.
                FocusManager.SetFocusedElement(Application.Current.MainWindow, Application.Current.MainWindow);

                // Restore saved key in the text box.
                HotkeyTextBox11.Text = hotkeysBackup.HotKeys[10].CurrentActionID;
            }
            else
            {
                // Slot 10, the last slot with an editable box; slot 11 has no handler.
                ProcessHotKeyCustomText(modifiedHKey, 10, e);
            }
        }

        /// <summary>
        /// Description: hot key apply function
        ///     copies all default settings ifnot present from the backup settings
        ///     settings would be configured till config applied
        /// </summary>
        /// <param name=""></param>
        public void OnHotKeysApply()
        {
            // Before the first load these objects are missing, and nothing is saved or posted.
            if (suppHotKeySettings != null && hkSettings != null &&
                hkSettings.HotKeys != null && suppHotKeySettings.HotKeys != null)
            {
                // The Enable/Disable choice is written first, straight from the list text,
                // whatever happens to the slots below.
                hkSettings.SaveHotKeyStatusToRegistry(
                    listManageHotkeys.CurrentSelected().Equals(Utils.LoadResource("Enable")));
                // Set when at least one slot is flagged. It decides between the reconfig message
                // and the enable message below.
                bool bHotkeyChanged = false;
                //iterate the stored hotkeys to check if any is changed, write correcsponding hk to ddl for EM to consume
                for (uint uiCount = 0; uiCount < MAX_HOTKEY_COUNT; uiCount++)
                {
                    // Only flagged slots are written: slots edited in ProcessHotKeyCustomText,
                    // every slot after OnRestore, and every slot after a profile load. The flag is
                    // not reset here, so a later apply writes the same slots again.
                    if (suppHotKeySettings.HotKeys[uiCount].IsChanged)
                    {
                        // Copies the pending text into hkSettings. On the load paths both
                        // references name one object, so this copy leaves the value as it was.
                        hkSettings.HotKeys[uiCount].CurrentActionID = suppHotKeySettings.HotKeys[uiCount].CurrentActionID;

                        _CUI_HOTKEY_STRUCT hKey;
                        hKey = new _CUI_HOTKEY_STRUCT();

                        // Maps the slot's StringID to its hotkey registry name. A null name skips
                        // the registry write, but bHotkeyChanged is still set.
                        string strHKey = hkSettings.MapToCustomizationSupportedStrings(hkSettings.HotKeys[uiCount].StringID);

                        // The struct carries the slot name and its key text, and is passed by ref
                        // to the data handler.
                        hKey.tcsAction = hkSettings.HotKeys[uiCount].StringID;
                        hKey.tcsHotKey = hkSettings.HotKeys[uiCount].CurrentActionID;
                        if (strHKey != null)
                        {
                            IgfxDH.DataHandler.set_HotKeyActionRegistry(strHKey, ref hKey, 0);
                        }

                        bHotkeyChanged = true;
                    }
                }

                //for reregistration 
                if (bHotkeyChanged)
                {
                    // Posted once for the whole batch. The messages after it depend on
                    // wndhkSettings: 0 posts the disable message even after a reconfig, and 1
                    // posts the enable message only when no slot was written.
                    Settings.PostMessageToEM(WM_HOTKEY_RECONFIG, 0, 0);
                }

                //post the hotkey alone to EM
                if (wndhkSettings.HotkeysEnabledInt == 0)
                {
                    //post only diable hotkey alone to EM
                    Settings.PostMessageToEM(WM_DISABLE_HOTKEY_INITIALIZE, 0, 0);
                }
                else if ((bHotkeyChanged == false) && (1 == wndhkSettings.HotkeysEnabledInt))
                {
                    //post only enable hotkey alone to EM
                    Settings.PostMessageToEM(WM_ENABLE_HOTKEY_INITIALIZE, 1, 0);
                }

                // Both enable fields are copied from wndhkSettings after the messages go out;
                // OnHotKeysCancel compares these two fields to find an unapplied toggle.
                hkSettings.HotkeysEnabledInt = wndhkSettings.HotkeysEnabledInt;
                hkSettings.BackupHotkeysEnabledInt = wndhkSettings.BackupHotkeysEnabledInt;
            }
        }

        /// <summary>
        /// Description: hotkey registration handling
        /// </summary>
        /// <param name="wParam"></param>
        /// <param name="lParam"></param>
        /// <returns></returns>
        public void HotKeyRegistrationHandling(IntPtr wParam, IntPtr lParam)
        {
            //This function is not in use in WPF Graphics
        }

        /// <summary>
        /// Description: hot key cancel function
        ///     restores the hotkey settings from the backup settings
        /// </summary>
        /// <param name="bUpdateUIAfterCancel"></param>
        public void OnHotKeysCancel(bool bUpdateUIAfterCancel)
        {
            // Does nothing until BackupCurrentSettings has taken a snapshot.
            if (hkSettings != null && hotkeysBackup != null)
            {
                // listManageHotkeysValueChanged sets the two fields to opposite values (1 and 0,
                // or 0 and 1). Unequal fields therefore mark a toggle not yet applied, and the
                // stored status is rewritten from the backup.
                if (hkSettings.BackupHotkeysEnabledInt != hkSettings.HotkeysEnabledInt)
                {
                    // The backup's state goes to both wndhkSettings and the registry.
                    if (1 == hotkeysBackup.HotkeysEnabledInt)
                    {
                        wndhkSettings.HotkeysEnabledInt = 1;
                        hkSettings.SaveHotKeyStatusToRegistry(true);
                    }
                    else
                    {
                        wndhkSettings.HotkeysEnabledInt = 0;
                        hkSettings.SaveHotKeyStatusToRegistry(false);
                    }
                }

                // Set once any slot is written back to the registry; it triggers one reconfig
                // message below.
                bool bHotkeyChanged = false;
                //iterate the stored hotkeys to check if any is changed, write correspoding hk to ddl for EM to consume

                for (uint uiCount = 0; uiCount < MAX_HOTKEY_COUNT; uiCount++)
                {
                    // A slot counts as changed when its text differs from the backup. Its text is
                    // reset either way.
                    bool bHKChanged = false;
                    if (suppHotKeySettings.HotKeys[uiCount].CurrentActionID != hotkeysBackup.HotKeys[uiCount].CurrentActionID)
                    {
                        bHKChanged = true;
                    }

                    // Always copies the backup text, so every slot ends at the snapshot value,
                    // flagged or not.
                    suppHotKeySettings.HotKeys[uiCount].CurrentActionID = hotkeysBackup.HotKeys[uiCount].CurrentActionID;

                    // An exception while building or writing one slot is swallowed and the loop
                    // moves on. That slot's registry entry keeps its old value.
                    try
                    {
                        // The registry name comes from hkSettings while the struct fields come
                        // from suppHotKeySettings; on the load paths they are the same object.
                        string strHKey = hkSettings.MapToCustomizationSupportedStrings(hkSettings.HotKeys[uiCount].StringID);

                        _CUI_HOTKEY_STRUCT hKey;
                        hKey = new _CUI_HOTKEY_STRUCT();

                        hKey.tcsAction = suppHotKeySettings.HotKeys[uiCount].StringID;
                        hKey.tcsHotKey = suppHotKeySettings.HotKeys[uiCount].CurrentActionID;

                        // Only slots that differed from the backup and have a registry name are
                        // written. For example, one retyped slot costs one registry call, and
                        // untouched slots cost none.
                        if (bHKChanged && strHKey != null)
                        {
                            IgfxDH.DataHandler.set_HotKeyActionRegistry(strHKey, ref hKey, 0);
                            bHotkeyChanged = true;
                        }
                    }
                    catch (Exception)
                    {
                    }
                }

                //for reregistration 
                if (bHotkeyChanged)
                {
                    // One reconfig message covers every slot written above.
                    Settings.PostMessageToEM(WM_HOTKEY_RECONFIG, 0, 0);
                }

                // Only HotkeysEnabledInt is restored; BackupHotkeysEnabledInt keeps the value the
                // last toggle left.
                hkSettings.HotkeysEnabledInt = hotkeysBackup.HotkeysEnabledInt;

                // Callers passing false get the settings rolled back without the list, the buttons
                // or the text boxes changing.
                if (bUpdateUIAfterCancel)
                {
                    //update radiobutton
                    if (1 == hkSettings.HotkeysEnabledInt)
                    {
                        listManageHotkeys.Select(Utils.LoadResource("Enable"));
                    }
                    else
                    {
                        listManageHotkeys.Select(Utils.LoadResource("Disable"));
                    }

                    // Runs after the selection so it sees the restored Enable/Disable text.
                    // ShowHotkeyList then redraws the rows from current values, because bIsDefault
                    // is false.
                    UpdateRestoreButton();

                    // update hotkey values
                    ShowHotkeyList(false, hkSettings);
                }
            }
        }

        /// <summary>
        /// Description: check if the hotkey settings are changed to update the backup data
        /// </summary>
        /// <param name=""></param>
        public void BackupCurrentSettings()
        {
            if (hkSettings != null)
            {
                // The snapshot comes from Clone. OnHotKeysCancel, IsHotKeySettingsChanged and the
                // Escape branches of the KeyUp handlers all read it as the last saved state.
                hotkeysBackup = (HotKeySettings)hkSettings.Clone();
                // HotkeysEnabledInt is assigned again explicitly after cloning.
                hotkeysBackup.HotkeysEnabledInt = hkSettings.HotkeysEnabledInt;
            }
        }

        /// <summary>
        /// Description: Function is called when there is any change in the State of
        ///              radio button.
        ///              enable/disable that results that changes in ME settings
        /// </summary>
        /// <param name="hotkeyEnable"></param>
        public void listManageHotkeysValueChanged(string hotkeyEnable)
        {
            // The argument is the selected display text, compared with the Enable resource. Any
            // other text, including Disable, takes the disable branch.
            if (hotkeyEnable.Equals(Utils.LoadResource("Enable")))
            {
                // Before GetHotKeys or a profile load, wndhkSettings is null and the change only
                // reaches UpdateRestoreButton.
                if (listManageHotkeys != null && wndhkSettings != null)
                {
                    ShowHotkeyControls(true);
                    // The two fields are kept opposite; OnHotKeysCancel treats unequal fields as a
                    // toggle not yet applied.
                    wndhkSettings.HotkeysEnabledInt = 1;
                    wndhkSettings.BackupHotkeysEnabledInt = 0;

                    // Callers that select programmatically clear bInitialize first, so only other
                    // selections flag Apply/Cancel here.
                    if (bInitialize)
                    {
                        OptionsMainPage.UpdateApplyCancelSaveButtonStatus(true);
                    }

                    // bDtcmCall is true only inside UpdateDTCMValue. There the new state is
                    // applied and backed up at once instead of waiting for Apply.
                    if (bDtcmCall)
                    {
                        OnHotKeysApply();
                        BackupCurrentSettings();
                    }
                }
            }
            else
            {
                if (listManageHotkeys != null && wndhkSettings != null)
                {
                    // Disabling greys out both slot panels; the slot values are kept.
                    ShowHotkeyControls(false);
                    wndhkSettings.HotkeysEnabledInt = 0;
                    wndhkSettings.BackupHotkeysEnabledInt = 1;

                    if (bInitialize)
                    {
                        // Disabling also offers Restore Defaults, which matches
                        // UpdateRestoreButton's rule for the disabled state.
                        OptionsMainPage.UpdateRestoreDefaultStatus(true);
                        OptionsMainPage.UpdateApplyCancelSaveButtonStatus(true);
                    }

                    if (bDtcmCall)
                    {
                        OnHotKeysApply();
                        BackupCurrentSettings();
                    }
                }
            }

            //update the resto defaults button
            UpdateRestoreButton();
        }

        /// <summary>
        /// Description: restore all behaviour
        ///     restores all the hotkeys to their default values
        /// </summary>
        /// <param name=""></param>
        public void OnRestore()
        {
            // Requires the list and hkSettings; the loop then works on wndhkSettings.
            if (listManageHotkeys != null && hkSettings != null)
            {
                // When hot keys are restored then set the value to 1 (Enable)
                listManageHotkeys.Select(Utils.LoadResource("Enable"));

                // Every slot, supported or not, is reset to DefaultActionID and flagged, so the
                // next apply processes all twelve.
                for (uint uiCount = 0; uiCount < MAX_HOTKEY_COUNT; uiCount++)
                {
                    wndhkSettings.HotKeys[uiCount].CurrentActionID = wndhkSettings.HotKeys[uiCount].DefaultActionID;
                    wndhkSettings.HotKeys[uiCount].IsChanged = true;
                }

                // bIsDefault true makes the Fill methods show DefaultActionID, which now matches
                // CurrentActionID. hkSettings then takes the wndhkSettings reference, so apply and
                // cancel see the restored values.
                ShowHotkeyList(true, wndhkSettings);

                //update the single hkey copy to the application copy
                hkSettings = wndhkSettings;

                // Restore Defaults is hidden right after restoring, and Apply/Cancel is enabled
                // because nothing has been saved yet.
                OptionsMainPage.UpdateRestoreDefaultStatus(false);
                OptionsMainPage.UpdateApplyCancelSaveButtonStatus(true);
            }
        }

        /// <summary>
        /// function displays the list containing hot keys and their hot keys
        /// </summary>
        /// <param name="bIsDefault"></param>
        /// <param name="hotKeySettings"></param>
        public void ShowHotkeyList(bool bIsDefault, HotKeySettings hotKeySettings)
        {
            // A null argument skips all filling but still reapplies the orientation layout at the
            // end.
            if (hotKeySettings != null)
            {
                // Only the value 1 enables the slot panels; any other value disables them.
                if (1 == hotKeySettings.HotkeysEnabledInt)
                {
                    ShowHotkeyControls(true);
                }
                else // if it is futred forcefully as 2
                {
                    ShowHotkeyControls(false);
                }

                // Counts the supported slots. If it stays 0 (no slot supported, or an exception
                // before any slot), the Fill methods are not called and the rows keep their
                // earlier contents.
                uint uiSupportedCount = 0;
                // suppHotKeySettings becomes another reference to wndhkSettings, so blanking
                // unsupported slots below blanks them in wndhkSettings too, and in hkSettings once
                // InitializeHotkeyControls has run.
                suppHotKeySettings = wndhkSettings;

                try
                {
                    CUI_GET_CURRCONFIG_ARGS pCurrConfigArgs;
                    pCurrConfigArgs = new CUI_GET_CURRCONFIG_ARGS();

                    // Reads the current display topology; its path count decides how support is
                    // tested.
                    GfxUI.DataHandler.DisplayConfig.GetCurrentConfig(ref pCurrConfigArgs);

                    for (uint uiCount = 0; uiCount < MAX_HOTKEY_COUNT; uiCount++)
                    {
                        bool bIsHotkeySupport = false;
                        // With active paths, each path's target ID is checked against
                        // hotKeySettings.
                        if (pCurrConfigArgs.systemTopology.dwNumOfPaths != 0)
                        {
                            // With several display paths, a hotkey is kept when any path
                            // supports it, and it is counted once.
                            for (uint uiPath = 0;
                                uiPath < pCurrConfigArgs.systemTopology.dwNumOfPaths; uiPath++)
                            {
                                if (hotKeySettings.GetIsHotkeySupported(uiCount,
                                    pCurrConfigArgs.systemTopology.pathInfo[uiPath].dwTargetId))
                                {
                                    bIsHotkeySupport = true;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            // With no active path, the available display list is used. With no
                            // displays at all, device ID 0 is checked.
                            CUI_AVAILABLE_DISPLAYS availableDisplayInfo;
                            availableDisplayInfo = new CUI_AVAILABLE_DISPLAYS();

                            GfxUI.DataHandler.DisplayConfig.GetAvailableDevices(ref availableDisplayInfo);

                            if (0 != availableDisplayInfo.dwTotalDisplays)
                            {
                                // The first display that supports the slot ends the search;
                                // otherwise the result is the answer for the last display.
                                for (uint iCount = 0; iCount < availableDisplayInfo.dwTotalDisplays; ++iCount)
                                {
                                    bIsHotkeySupport = wndhkSettings.GetIsHotkeySupported(uiCount,
                                        availableDisplayInfo.DisplayDevices[iCount].ulCUIID);
                                    if (bIsHotkeySupport)
                                    {
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                bIsHotkeySupport = wndhkSettings.GetIsHotkeySupported(uiCount, 0);
                            }
                        }

                        // A supported slot is assigned from the argument into the shared object;
                        // when the argument is that same object, the value does not change.
                        if (bIsHotkeySupport)
                        {
                            suppHotKeySettings.HotKeys[uiCount] = hotKeySettings.HotKeys[uiCount];
                            uiSupportedCount++;
                        }
                        else
                        {
                            // An unsupported slot has its four text fields nulled. The Fill
                            // methods then hide its row, and GetChangedHotkeyIndex and
                            // IsHotKeyAlreadyRegistered skip it.
                            suppHotKeySettings.HotKeys[uiCount].StringID = null;
                            suppHotKeySettings.HotKeys[uiCount].CurrentActionID = null;
                            suppHotKeySettings.HotKeys[uiCount].DefaultActionID = null;
                            suppHotKeySettings.HotKeys[uiCount].ActionID = null;
                        }
                    }
                }
                catch (Exception)
                {
                }

                // An exception anywhere in the query loop is swallowed. Slots after that point
                // keep their old values, and uiSupportedCount counts only the slots handled before
                // it.
                if (uiSupportedCount > 0)
                {
                    // Reset before each fill pass; FillHotkey1 to FillHotkey5 each add one for a
                    // row they hide.
                    uiHotkeysCustomizationCount = 0;
                    FillHotkey1(suppHotKeySettings, bIsDefault);
                    FillHotkey2(suppHotKeySettings, bIsDefault);
                    FillHotkey3(suppHotKeySettings, bIsDefault);
                    FillHotkey4(suppHotKeySettings, bIsDefault);
                    FillHotkey5(suppHotKeySettings, bIsDefault);

                    // When all of the first five rows are hidden, the second list moves into
                    // column 0 to take the empty first column. With slots 0 to 4 hidden, the count
                    // is 5 and the move happens; with four hidden, it does not.
                    if (5 <= uiHotkeysCustomizationCount)
                        Grid.SetColumn(spHotkeyList2, 0);

                    FillHotkey6(suppHotKeySettings, bIsDefault);
                    FillHotkey7(suppHotKeySettings, bIsDefault);
                    FillHotkey8(suppHotKeySettings, bIsDefault);
                    FillHotkey9(suppHotKeySettings, bIsDefault);
                    FillHotkey10(suppHotKeySettings, bIsDefault);
                    FillHotkey11(suppHotKeySettings, bIsDefault);
                }
            }

            // Applied after the fills, because FillHotkey10 changes rows. PortraitUI then
            // overrides the row of spColumn1Row1, while LandscapeUI keeps the row FillHotkey10
            // chose.
            if (MainWindow.IsLandscape)
                LandscapeUI();
            else
                PortraitUI();
        }

        /// <summary>
        /// Description: new hotkey logic
        /// </summary>
        /// <param name="hKeySettings"></param>
        /// <param name="bIsDefault"></param>
        public void FillHotkey1(HotKeySettings hKeySettings, bool bIsDefault)
        {
            // If either named control or the settings is null, the row is left unchanged.
            if (HotkeyTextBox1 != null && HotkeyString1 != null &&
                hKeySettings != null)
            {
                // bIsDefault picks DefaultActionID, which OnRestore uses, over CurrentActionID for
                // the normal display.
                if (bIsDefault)
                {
                    HotkeyTextBox1.Text = hKeySettings.HotKeys[0].DefaultActionID;
                }
                else
                {
                    HotkeyTextBox1.Text = hKeySettings.HotKeys[0].CurrentActionID;
                }

                // The slot name goes into the label next to the key text.
                HotkeyString1.Text = hKeySettings.HotKeys[0].StringID;

                // The row is hidden when the key text or the name is null or empty, which is how
                // slots blanked by ShowHotkeyList disappear.
                if (HotkeyTextBox1.Text == null || HotkeyTextBox1.Text.Equals("") ||
                    HotkeyString1.Text == null || HotkeyString1.Text.Equals(""))
                {
                    HotkeyString1.Visibility = Visibility.Collapsed;
                    stkHK1.Visibility = Visibility.Collapsed;
                    HotkeyTextBox1.Visibility = Visibility.Collapsed;
                    // Counted for the column move in ShowHotkeyList; only slots 0 to 4 add to this
                    // count.
                    uiHotkeysCustomizationCount++;
                    return;
                }
                else
                {
                    // Made visible again, so a row hidden on an earlier pass comes back once its
                    // slot is supported.
                    HotkeyString1.Visibility = Visibility.Visible;
                    stkHK1.Visibility = Visibility.Visible;
                    HotkeyTextBox1.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Description: new hotkey logic
        /// </summary>
        /// <param name="hKeySettings"></param>
        /// <param name="bIsDefault"></param>
        public void FillHotkey2(HotKeySettings hKeySettings, bool bIsDefault)
        {
            // Slot 1 in HotkeyTextBox2, with the same rules as FillHotkey1.
            if (HotkeyTextBox2 != null && HotkeyString2 != null &&
                hKeySettings != null)
            {
                if (bIsDefault)
                {
                    HotkeyTextBox2.Text = hKeySettings.HotKeys[1].DefaultActionID;
                }
                else
                {
                    HotkeyTextBox2.Text = hKeySettings.HotKeys[1].CurrentActionID;
                }

                HotkeyString2.Text = hKeySettings.HotKeys[1].StringID;

                if (HotkeyTextBox2.Text == null || HotkeyTextBox2.Text.Equals("") ||
                    HotkeyString2.Text == null || HotkeyString2.Text.Equals(""))
                {
                    HotkeyString2.Visibility = Visibility.Collapsed;
                    stkHK2.Visibility = Visibility.Collapsed;
                    HotkeyTextBox2.Visibility = Visibility.Collapsed;
                    // A hidden slot 1 adds to the column-move count.
                    uiHotkeysCustomizationCount++;
                    return;
                }
                else
                {
                    HotkeyString2.Visibility = Visibility.Visible;
                    stkHK2.Visibility = Visibility.Visible;
                    HotkeyTextBox2.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Description: new hotkey logic
        /// </summary>
        /// <param name="hKeySettings"></param>
        /// <param name="bIsDefault"></param>
        public void FillHotkey3(HotKeySettings hKeySettings, bool bIsDefault)
        {
            // Slot 2 in HotkeyTextBox3, with the same rules as FillHotkey1.
            if (HotkeyTextBox3 != null && HotkeyString3 != null &&
                hKeySettings != null)
            {
                if (bIsDefault)
                {
                    HotkeyTextBox3.Text = hKeySettings.HotKeys[2].DefaultActionID;
                }
                else
                {
                    HotkeyTextBox3.Text = hKeySettings.HotKeys[2].CurrentActionID;
                }

                HotkeyString3.Text = hKeySettings.HotKeys[2].StringID;

                if (HotkeyTextBox3.Text == null || HotkeyTextBox3.Text.Equals("") ||
                    HotkeyString3.Text == null || HotkeyString3.Text.Equals(""))
                {
                    HotkeyString3.Visibility = Visibility.Collapsed;
                    stkHK3.Visibility = Visibility.Collapsed;
                    HotkeyTextBox3.Visibility = Visibility.Collapsed;
                    uiHotkeysCustomizationCount++;
                    return;
                }
                else
                {
                    HotkeyString3.Visibility = Visibility.Visible;
                    stkHK3.Visibility = Visibility.Visible;
                    HotkeyTextBox3.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Description: new hotkey logic
        /// </summary>
        /// <param name="hKeySettings"></param>
        /// <param name="bIsDefault"></param>
        public void FillHotkey4(HotKeySettings hKeySettings, bool bIsDefault)
        {
            // Slot 3 in HotkeyTextBox4.
            if (HotkeyTextBox4 != null && HotkeyString4 != null &&
                hKeySettings != null)
            {
                if (bIsDefault)
                {
                    HotkeyTextBox4.Text = hKeySettings.HotKeys[3].DefaultActionID;
                }
                else
                {
                    HotkeyTextBox4.Text = hKeySettings.HotKeys[3].CurrentActionID;
                }

                HotkeyString4.Text = hKeySettings.HotKeys[3].StringID;

                // Slot 3 is also hidden when IsS3DSupported returns false, even if it has text and
                // a name.
                if (HotkeyTextBox4.Text == null || HotkeyTextBox4.Text.Equals("") ||
                    HotkeyString4.Text == null || HotkeyString4.Text.Equals("") ||
                    !hKeySettings.IsS3DSupported())
                {
                    HotkeyString4.Visibility = Visibility.Collapsed;
                    stkHK4.Visibility = Visibility.Collapsed;
                    HotkeyTextBox4.Visibility = Visibility.Collapsed;
                    uiHotkeysCustomizationCount++;
                    return;
                }
                else
                {
                    HotkeyString4.Visibility = Visibility.Visible;
                    stkHK4.Visibility = Visibility.Visible;
                    HotkeyTextBox4.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Description: new hotkey logic
        /// </summary>
        /// <param name="hKeySettings"></param>
        /// <param name="bIsDefault"></param>
        public void FillHotkey5(HotKeySettings hKeySettings, bool bIsDefault)
        {
            // Slot 4 in HotkeyTextBox5, the last slot that counts toward the column move.
            if (HotkeyTextBox5 != null && HotkeyString5 != null &&
                hKeySettings != null)
            {
                if (bIsDefault)
                {
                    HotkeyTextBox5.Text = hKeySettings.HotKeys[4].DefaultActionID;
                }
                else
                {
                    HotkeyTextBox5.Text = hKeySettings.HotKeys[4].CurrentActionID;
                }

                HotkeyString5.Text = hKeySettings.HotKeys[4].StringID;

                if (HotkeyTextBox5.Text == null || HotkeyTextBox5.Text.Equals("") ||
                    HotkeyString5.Text == null || HotkeyString5.Text.Equals(""))
                {
                    HotkeyString5.Visibility = Visibility.Collapsed;
                    stkHK5.Visibility = Visibility.Collapsed;
                    HotkeyTextBox5.Visibility = Visibility.Collapsed;
                    uiHotkeysCustomizationCount++;
                    return;
                }
                else
                {
                    HotkeyString5.Visibility = Visibility.Visible;
                    stkHK5.Visibility = Visibility.Visible;
                    HotkeyTextBox5.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Description: new hotkey logic
        /// </summary>
        /// <param name="hKeySettings"></param>
        /// <param name="bIsDefault"></param>
        public void FillHotkey6(HotKeySettings hKeySettings, bool bIsDefault)
        {
            // Slot 5 in HotkeyTextBox6. From here on, hidden rows do not add to
            // uiHotkeysCustomizationCount.
            if (HotkeyTextBox6 != null && HotkeyString6 != null &&
                hKeySettings != null)
            {
                if (bIsDefault)
                {
                    HotkeyTextBox6.Text = hKeySettings.HotKeys[5].DefaultActionID;
                }
                else
                {
                    HotkeyTextBox6.Text = hKeySettings.HotKeys[5].CurrentActionID;
                }

                HotkeyString6.Text = hKeySettings.HotKeys[5].StringID;

                if (HotkeyTextBox6.Text == null || HotkeyTextBox6.Text.Equals("") ||
                    HotkeyString6.Text == null || HotkeyString6.Text.Equals(""))
                {
                    HotkeyString6.Visibility = Visibility.Collapsed;
                    stkHK6.Visibility = Visibility.Collapsed;
                    HotkeyTextBox6.Visibility = Visibility.Collapsed;
                    // No count increment: only the first five slots decide whether spHotkeyList2
                    // moves.
                    return;
                }
                else
                {
                    HotkeyString6.Visibility = Visibility.Visible;
                    stkHK6.Visibility = Visibility.Visible;
                    HotkeyTextBox6.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Description: new hotkey logic
        /// </summary>
        /// <param name="hKeySettings"></param>
        /// <param name="bIsDefault"></param>
        public void FillHotkey7(HotKeySettings hKeySettings, bool bIsDefault)
        {
            // Slot 6 in HotkeyTextBox7; same show and hide rules, without the counter.
            if (HotkeyTextBox7 != null && HotkeyString7 != null &&
                hKeySettings != null)
            {
                if (bIsDefault)
                {
                    HotkeyTextBox7.Text = hKeySettings.HotKeys[6].DefaultActionID;
                }
                else
                {
                    HotkeyTextBox7.Text = hKeySettings.HotKeys[6].CurrentActionID;
                }

                HotkeyString7.Text = hKeySettings.HotKeys[6].StringID;

                if (HotkeyTextBox7.Text == null || HotkeyTextBox7.Text.Equals("") ||
                    HotkeyString7.Text == null || HotkeyString7.Text.Equals(""))
                {
                    HotkeyString7.Visibility = Visibility.Collapsed;
                    stkHK7.Visibility = Visibility.Collapsed;
                    HotkeyTextBox7.Visibility = Visibility.Collapsed;
                    return;
                }
                else
                {
                    HotkeyString7.Visibility = Visibility.Visible;
                    stkHK7.Visibility = Visibility.Visible;
                    HotkeyTextBox7.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Description: new hotkey logic
        /// </summary>
        /// <param name="hKeySettings"></param>
        /// <param name="bIsDefault"></param>
        public void FillHotkey8(HotKeySettings hKeySettings, bool bIsDefault)
        {
            // Slot 7 in HotkeyTextBox8; same show and hide rules, without the counter.
            if (HotkeyTextBox8 != null && HotkeyString8 != null &&
                hKeySettings != null)
            {
                if (bIsDefault)
                {
                    HotkeyTextBox8.Text = hKeySettings.HotKeys[7].DefaultActionID;
                }
                else
                {
                    HotkeyTextBox8.Text = hKeySettings.HotKeys[7].CurrentActionID;
                }

                HotkeyString8.Text = hKeySettings.HotKeys[7].StringID;

                if (HotkeyTextBox8.Text == null || HotkeyTextBox8.Text.Equals("") ||
                    HotkeyString8.Text == null || HotkeyString8.Text.Equals(""))
                {
                    HotkeyString8.Visibility = Visibility.Collapsed;
                    stkHK8.Visibility = Visibility.Collapsed;
                    HotkeyTextBox8.Visibility = Visibility.Collapsed;
                    return;
                }
                else
                {
                    HotkeyString8.Visibility = Visibility.Visible;
                    stkHK8.Visibility = Visibility.Visible;
                    HotkeyTextBox8.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Description: new hotkey logic
        /// </summary>
        /// <param name="hKeySettings"></param>
        /// <param name="bIsDefault"></param>
        public void FillHotkey9(HotKeySettings hKeySettings, bool bIsDefault)
        {
            // Slot 8 in HotkeyTextBox9; same show and hide rules, without the counter.
            if (HotkeyTextBox9 != null && HotkeyString9 != null &&
                hKeySettings != null)
            {
                if (bIsDefault)
                {
                    HotkeyTextBox9.Text = hKeySettings.HotKeys[8].DefaultActionID;
                }
                else
                {
                    HotkeyTextBox9.Text = hKeySettings.HotKeys[8].CurrentActionID;
                }

                HotkeyString9.Text = hKeySettings.HotKeys[8].StringID;

                if (HotkeyTextBox9.Text == null || HotkeyTextBox9.Text.Equals("") ||
                    HotkeyString9.Text == null || HotkeyString9.Text.Equals(""))
                {
                    HotkeyString9.Visibility = Visibility.Collapsed;
                    stkHK9.Visibility = Visibility.Collapsed;
                    HotkeyTextBox9.Visibility = Visibility.Collapsed;
                    return;
                }
                else
                {
                    HotkeyString9.Visibility = Visibility.Visible;
                    stkHK9.Visibility = Visibility.Visible;
                    HotkeyTextBox9.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Description: new hotkey logic
        /// </summary>
        /// <param name="hKeySettings"></param>
        /// <param name="bIsDefault"></param>
        public void FillHotkey10(HotKeySettings hKeySettings, bool bIsDefault)
        {
            //Added to Rigth Align Hk.
            if (Utils.IsRTL())
            {
                // In right-to-left layouts, the slot 9 key text is forced left-to-right and
                // aligned left.
                HotkeyTextblockGR.FlowDirection = System.Windows.FlowDirection.LeftToRight;
                HotkeyTextblockGR.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            }

            if (HotkeyTextblockGR != null && HotkeyStringGR != null &&
                hKeySettings != null)
            {
                if (bIsDefault)
                {
                    // Slot 9 is shown in a read-only text block rather than an editable box.
                    HotkeyTextblockGR.Text = hKeySettings.HotKeys[9].DefaultActionID;
                }
                else
                {
                    HotkeyTextblockGR.Text = hKeySettings.HotKeys[9].CurrentActionID;
                }

                // The label and the checks below read hkSettings rather than the hKeySettings
                // argument; on the load paths both name the same object.
                HotkeyStringGR.DataContext = new IntelLabelControlViewModel(hkSettings.HotKeys[9].StringID);
                // The tooltip is three resource strings joined in order.
                string strTooltip = Utils.LoadResource("TT_HotkeyGraphicsDefaults1") + Utils.LoadResource("TT_HotkeyGraphicsDefaults2") + Utils.LoadResource("TT_HotkeyGraphicsDefaults3");
                ToolTipManager.SetToolTip(HotkeyStringGR, strTooltip);

                //if ViewSelection is not supported(HotkeyName Not available) / Use Default profile is not Supported.
                if (HotkeyTextblockGR.Text == null || HotkeyTextblockGR.Text.Equals("") ||
                    HotkeyStringGR == null || hkSettings.HotKeys[9].StringID.Equals("") ||
                    hkSettings.HotKeys[9].DefaultActionID == null || hkSettings.HotKeys[9].DefaultActionID.Equals(""))
                {
                    // Hiding the graphics slot also collapses spColumn1Row0 and moves
                    // spColumn1Row1 up into row 0.
                    HotkeyStringGR.Visibility = Visibility.Collapsed;
                    gridHkGR.Visibility = Visibility.Collapsed;
                    HotkeyTextblockGR.Visibility = Visibility.Collapsed;
                    spColumn1Row0.Visibility = Visibility.Collapsed;
                    // ShowHotkeyList calls LandscapeUI or PortraitUI right after the fills, and
                    // those reset row 0's height, so this 1.4 star value does not last past that
                    // call.
                    contentGrid.RowDefinitions[0].Height = new GridLength(1.4, GridUnitType.Star);
                    Grid.SetRow(spColumn1Row1, 0);
                    return;
                }
                else
                {
                    // Shown: the graphics row returns and spColumn1Row1 goes back to row 1.
                    spColumn1Row0.Visibility = Visibility.Visible;
                    HotkeyStringGR.Visibility = Visibility.Visible;
                    gridHkGR.Visibility = Visibility.Visible;
                    HotkeyTextblockGR.Visibility = Visibility.Visible;
                    Grid.SetRow(spColumn1Row1, 1);
                }
            }
        }

        /// <summary>
        /// Description: new hotkey logic
        /// </summary>
        /// <param name="hKeySettings"></param>
        /// <param name="bIsDefault"></param>
        public void FillHotkey11(HotKeySettings hKeySettings, bool bIsDefault)
        {
            // Slot 10 in HotkeyTextBox11; same show and hide rules, without the counter. Slot 11
            // has no row.
            if (HotkeyTextBox11 != null && HotkeyString11 != null &&
                hKeySettings != null)
            {
                if (bIsDefault)
                {
                    HotkeyTextBox11.Text = hKeySettings.HotKeys[10].DefaultActionID;
                }
                else
                {
                    HotkeyTextBox11.Text = hKeySettings.HotKeys[10].CurrentActionID;
                }

                HotkeyString11.Text = hKeySettings.HotKeys[10].StringID;

                if (HotkeyTextBox11.Text == null || HotkeyTextBox11.Text.Equals("") ||
                    HotkeyString11.Text == null || HotkeyString11.Text.Equals(""))
                {
                    HotkeyString11.Visibility = Visibility.Collapsed;
                    stkHK11.Visibility = Visibility.Collapsed;
                    HotkeyTextBox11.Visibility = Visibility.Collapsed;
                    return;
                }
                else
                {
                    HotkeyString11.Visibility = Visibility.Visible;
                    stkHK11.Visibility = Visibility.Visible;
                    HotkeyTextBox11.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Description: sets the enable/ disable status of controls in hotkey tab
        ///              to support tab using/without hotword
        /// </summary>
        /// <param name="bEnable"></param>
        private void ShowHotkeyControls(bool bEnable)
        {
            // Enables or disables both list panels as a whole; single rows are shown or hidden by
            // the FillHotkey methods.
            spHotkeyList1.IsEnabled = bEnable;
            spHotkeyList2.IsEnabled = bEnable;
        }

        /// <summary>
        /// Description: updates the registry value to disk via dtcm
        /// </summary>
        /// <param name=""></param>
        public void UpdateDTCMValue()
        {
            if (listManageHotkeys != null)
            {
                // bInitialize false keeps the selection from flagging Apply/Cancel, and bDtcmCall
                // true makes listManageHotkeysValueChanged apply and back up at once.
                bInitialize = false;
                bDtcmCall = true;
                // get the value of the hotkeys status
                if (hkSettings.GetHotKeyStatusFromRegistry())
                {
                    // The enable state read from the registry drives both the list selection and
                    // the panel state.
                    listManageHotkeys.Select(Utils.LoadResource("Enable"));
                    ShowHotkeyControls(true);
                }
                else
                {
                    listManageHotkeys.Select(Utils.LoadResource("Disable"));
                    ShowHotkeyControls(false);
                }
                // Restore Defaults is recomputed from the new selection before the flags go back.
                UpdateRestoreButton();
                // Both flags are restored so later user selections behave normally.
                bInitialize = true;
                bDtcmCall = false;
            }
        }

        /// <summary>
        /// Description: gets the supported hotkeys list and fills the obect
        ///              accordingly
        /// </summary>
        /// <param name=""></param>
        public void GetHotKeys()
        {
            // GenerateHotKeys is set to 0 on the data handler before any slot is read.
            IgfxDH.DataHandler.GenerateHotKeys = 0;

            // A new object replaces wndhkSettings. hkSettings and suppHotKeySettings keep pointing
            // at the old one until InitializeHotkeyControls and ShowHotkeyList reassign them.
            wndhkSettings = new HotKeySettings();

            for (uint uiCount = 0; uiCount < MAX_HOTKEY_COUNT; uiCount++)
            {
                // Unnamed slots get a null StringID and ActionID. Named slots take both from
                // HotKeySettings, and CurrentActionID starts from ActionID.
                if (wndhkSettings.HotKeyStringName(uiCount) == null &&
                    wndhkSettings.HotKeyStringName(uiCount) == null)
                {
                    wndhkSettings.HotKeys[uiCount].StringID = null;
                    wndhkSettings.HotKeys[uiCount].ActionID = null;
                }
                else
                {
                    wndhkSettings.HotKeys[uiCount].StringID = wndhkSettings.HotKeyStringName(uiCount);
                    wndhkSettings.HotKeys[uiCount].ActionID = wndhkSettings.HotKeyActionID(uiCount);
                    wndhkSettings.HotKeys[uiCount].CurrentActionID = wndhkSettings.HotKeys[uiCount].ActionID;
                }

                // The default text is filled for every slot, named or not.
                wndhkSettings.HotKeys[uiCount].DefaultActionID = wndhkSettings.HotKeyDefaultActionID(uiCount);

                // The registry name is derived from the slot's string name.
                string strHKey = wndhkSettings.MapToCustomizationSupportedStrings(wndhkSettings.HotKeyStringName(uiCount));

                _CUI_HOTKEY_STRUCT hKey;
                hKey = new _CUI_HOTKEY_STRUCT();

                // The stored key text from the hotkey registry replaces the CurrentActionID set
                // above.
                IgfxDH.DataHandler.get_HotKeyActionRegistry(strHKey, ref hKey);

                //Done for traslated keys missing strings
                wndhkSettings.HotKeys[uiCount].CurrentActionID = hKey.tcsHotKey;

                // An empty stored value falls back to the default. For example, a slot never
                // customized reads back "" and shows its DefaultActionID. Only "" triggers this,
                // not null.
                if (wndhkSettings.HotKeys[uiCount].CurrentActionID == "")
                {
                    wndhkSettings.HotKeys[uiCount].CurrentActionID = wndhkSettings.HotKeys[uiCount].DefaultActionID;
                }

                // Freshly read slots are not pending, so Apply writes none of them until they are
                // edited.
                wndhkSettings.HotKeys[uiCount].IsChanged = false;
            }

            // The enable status is read into wndhkSettings after all slots.
            wndhkSettings.GetHotKeyStatusFromRegistry();
        }

        /// <summary>
        /// Description: updates the hotkeys from the profile data read from the vbt
        /// </summary>
        /// <param name="profileData">profile data struct</param>
        public void UpdateHotkeyInfoToProfile(ref _CUI_PROFILE_DATA profileData)
        {
            // Fills the profile struct from hkSettings: the enable status plus a new twelve-entry
            // array, one entry per slot.
            profileData.OptionsInfo.HotKeyEnableStatus = hkSettings.HotkeysEnabledInt;
            profileData.OptionsInfo.HotKeyData.HotKey = new _CUI_DEFAULT_HOTKEY_INFO[MAX_HOTKEY_COUNT];

            for (uint uiCount = 0; uiCount < MAX_HOTKEY_COUNT; uiCount++)
            {
                // Three cases per slot. A slot with a default stores its current text. A slot
                // without one but with a nonzero identifier stores HotKeySettings' default text.
                // Any other slot gets two zeroed buffers.
                if (hkSettings.HotKeys[uiCount].DefaultActionID != null)
                {
                    profileData.OptionsInfo.HotKeyData.HotKey[uiCount].wIdentifier =
                    (ushort)hkSettings.MapIdentifiersToCustomizationSupportedStrings(hkSettings.HotKeyStringName(uiCount));
                    // Each string goes into its own 64-element ushort buffer through
                    // Utils.ConvertStringToUShortArray.
                    ushort[] currentHotkeyValue = new ushort[64];
                    Utils.ConvertStringToUShortArray(hkSettings.HotKeys[uiCount].CurrentActionID, ref currentHotkeyValue);
                    // The current text is stored in szDefaultHotkey, and GetProfileHotKeyValue
                    // reads this field back as the slot's current text.
                    profileData.OptionsInfo.HotKeyData.HotKey[uiCount].szDefaultHotkey = currentHotkeyValue;

                    ushort[] value = new ushort[64];
                    Utils.ConvertStringToUShortArray(hkSettings.HotKeyStringName(uiCount), ref value);
                    // The slot's string name goes into szValueName.
                    profileData.OptionsInfo.HotKeyData.HotKey[uiCount].szValueName = value;
                }
                else if (hkSettings.MapIdentifiersToCustomizationSupportedStrings(hkSettings.HotKeyStringName(uiCount))
                    != 0)
                {
                    // No DefaultActionID in hkSettings, but the name maps to a nonzero identifier,
                    // so the entry is still written.
                    profileData.OptionsInfo.HotKeyData.HotKey[uiCount].wIdentifier =
                    (ushort)hkSettings.MapIdentifiersToCustomizationSupportedStrings(hkSettings.HotKeyStringName(uiCount));
                    ushort[] defaultHotkeyValue = new ushort[64];
                    // The text here comes from HotKeyDefaultActionID on HotKeySettings, not from
                    // the slot's stored values.
                    Utils.ConvertStringToUShortArray(hkSettings.HotKeyDefaultActionID(uiCount), ref defaultHotkeyValue);
                    profileData.OptionsInfo.HotKeyData.HotKey[uiCount].szDefaultHotkey = defaultHotkeyValue;

                    ushort[] hotkeyName = new ushort[64];
                    Utils.ConvertStringToUShortArray(hkSettings.HotKeyStringName(uiCount), ref hotkeyName);
                    profileData.OptionsInfo.HotKeyData.HotKey[uiCount].szValueName = hotkeyName;
                }
                else
                {
                    // Neither a default nor an identifier: the identifier keeps its initial value
                    // from the new array, and both buffers are zeroed.
                    profileData.OptionsInfo.HotKeyData.HotKey[uiCount].szDefaultHotkey = new ushort[64];
                    profileData.OptionsInfo.HotKeyData.HotKey[uiCount].szValueName = new ushort[64];
                }
            }
        }

        /// <summary>
        /// Description: gets hotkeys from profile
        /// </summary>
        /// <param name="profileName">profile name</param>
        public void GetHotKeysFromProfile(string profileName)
        {
            // Reads the named profile into a new struct.
            _CUI_PROFILE_DATA profileData = new _CUI_PROFILE_DATA();
            GfxUI.DataHandler.Profiles.GetProfileData(profileName, ref profileData);

            // If the profile lacks the feature data tested here, the tab shows the live settings
            // instead. That path also takes a backup, which the profile path below does not.
            if (!ProfileUtils.IsFeatureDataPresentInProfile(ref profileData, (1u << 6)))
            {
                PrepareDataForCurrentSettingsAndShow();
                return;
            }

            // A new object holds the profile's values; its enable status comes straight from the
            // profile.
            wndhkSettings = new HotKeySettings();
            wndhkSettings.HotkeysEnabledInt = profileData.OptionsInfo.HotKeyEnableStatus;

            for (uint uiCount = 0; uiCount < MAX_HOTKEY_COUNT; uiCount++)
            {
                //IsSupported is not considered on profile
                if (wndhkSettings.HotKeyStringName(uiCount) == null &&
                    wndhkSettings.HotKeyStringName(uiCount) == null)
                {
                    // Unnamed slot; its key text is still looked up below.
                    wndhkSettings.HotKeys[uiCount].StringID = null;
                    wndhkSettings.HotKeys[uiCount].ActionID = null;
                }
                else
                {
                    wndhkSettings.HotKeys[uiCount].StringID = wndhkSettings.HotKeyStringName(uiCount);
                    wndhkSettings.HotKeys[uiCount].ActionID = wndhkSettings.HotKeyActionID(uiCount);
                }

                // The default text comes from HotKeySettings, not from the profile.
                wndhkSettings.HotKeys[uiCount].DefaultActionID = wndhkSettings.HotKeyDefaultActionID(uiCount);

                // This registry name is matched against each entry's numeric identifier in
                // GetProfileHotKeyValue.
                string strHKey = wndhkSettings.MapToCustomizationSupportedStrings(wndhkSettings.HotKeyStringName(uiCount));

                // The current text comes from the profile entry whose identifier matches this
                // name.
                wndhkSettings.HotKeys[uiCount].CurrentActionID = GetProfileHotKeyValue(ref profileData, strHKey);

                // No match, or empty text, falls back to the slot's default.
                if (wndhkSettings.HotKeys[uiCount].CurrentActionID == "")
                {
                    wndhkSettings.HotKeys[uiCount].CurrentActionID = wndhkSettings.HotKeys[uiCount].DefaultActionID;
                }

                // Every slot is flagged, so applying a loaded profile writes all slots.
                wndhkSettings.HotKeys[uiCount].IsChanged = true;
            }
        }

        /// <summary>
        /// Description: gets the profile hotkey value of the action
        /// </summary>
        /// <param name="profileData">profile data</param>
        /// <param name="action">action name</param>
        /// <returns></returns>
        private static string GetProfileHotKeyValue(ref _CUI_PROFILE_DATA profileData, string action)
        {
            // Scans up to twelve entries and stops earlier when the array is shorter.
            for (uint uiCount = 0; uiCount < MAX_HOTKEY_COUNT; uiCount++)
            {
                // An entry matches when its wIdentifier written in decimal equals the action text;
                // for example, identifier 5 matches the string "5". A null action never matches.
                if (uiCount < profileData.OptionsInfo.HotKeyData.HotKey.GetLength(0)
                    && action == profileData.OptionsInfo.HotKeyData.HotKey[uiCount].wIdentifier.ToString())
                {
                    // The first matching entry's szDefaultHotkey buffer is converted back to text
                    // and returned.
                    string strHotKeyString = "";
                    Utils.ConvertUshortArrayToString(profileData.OptionsInfo.HotKeyData.HotKey[uiCount].szDefaultHotkey, ref strHotKeyString);
                    return strHotKeyString;
                }
            }

            // "" means no entry matched; GetHotKeysFromProfile then uses the slot default.
            return "";
        }

        /// <summary>
        /// Description: updates the hotkey controls with defaults and current settings
        /// </summary>
        /// <param name=""></param>
        public HotKeySettings InitializeHotkeyControls()
        {
            //Restore default button state checking added to prevent immediate unnecessary change in restore default status
            //Ex: If HK is disable,by default hotkey restore default button will be showing
            if (hkSettings != null)
            {
                // Turns Restore Defaults on when any slot's text differs from its default. This
                // loop never turns it off.
                for (uint uiCount = 0; uiCount < MAX_HOTKEY_COUNT; uiCount++)
                {
                    if ((wndhkSettings.HotKeys[uiCount].CurrentActionID != wndhkSettings.HotKeys[uiCount].DefaultActionID))
                    {
                        OptionsMainPage.UpdateRestoreDefaultStatus(true);
                        break;
                    }
                }

                if (listManageHotkeys != null)
                {
                    // The selection is made with bInitialize false, so it does not count as a user
                    // edit.
                    bInitialize = false;
                    if (1 == wndhkSettings.HotkeysEnabledInt)
                    {
                        listManageHotkeys.Select(Utils.LoadResource("Enable"));
                    }
                    else
                    {
                        listManageHotkeys.Select(Utils.LoadResource("Disable"));
                        // With hotkeys disabled, Restore Defaults is turned back off here, even if
                        // the loop above turned it on.
                        OptionsMainPage.UpdateRestoreDefaultStatus(false);
                    }
                    bInitialize = true;
                }

                // Both arrays are rebuilt on every call, so every map entry starts null and is
                // then seeded with empty strings.
                HotKeyMap = new HotkeyMapCollection[MAX_HOTKEY_COUNT];
                HotKeyTxtBox = new HotKeyTextBox[MAX_HOTKEY_COUNT];

                if (HotKeyMap != null && HotKeyTxtBox != null)
                {
                    try
                    {
                        CUI_GET_CURRCONFIG_ARGS pCurrConfigArgs;
                        pCurrConfigArgs = new CUI_GET_CURRCONFIG_ARGS();

                        GfxUI.DataHandler.DisplayConfig.GetCurrentConfig(ref pCurrConfigArgs);

                        for (uint uiCount = 0; uiCount < MAX_HOTKEY_COUNT; uiCount++)
                        {
                            // A fresh entry gets "" in both fields.
                            if (HotKeyMap[uiCount] == null)
                            {
                                HotKeyMap[uiCount] = new HotkeyMapCollection();
                                if (HotKeyMap[uiCount].MapKeyAction == null)
                                {
                                    HotKeyMap[uiCount].MapKeyAction = "";
                                }
                                if (HotKeyMap[uiCount].MapKeyString == null)
                                {
                                    HotKeyMap[uiCount].MapKeyString = "";
                                }
                            }

                            // True for any slot whose current text or name is not exactly "". Null
                            // values also differ from "", so blanked slots pass this test as well.
                            if (HotKeyMap[uiCount].MapKeyAction != wndhkSettings.HotKeys[uiCount].CurrentActionID ||
                                HotKeyMap[uiCount].MapKeyString != wndhkSettings.HotKeys[uiCount].StringID)
                            {
                                HotkeyMapCollection hkMapCol = new HotkeyMapCollection();

                                // One HotKeyTextBox per slot; ProcessHotKeyCustomText later uses
                                // it only to record KeyCode.
                                HotKeyTextBox hKeyTextBox = new HotKeyTextBox();

                                if (hkMapCol != null && hKeyTextBox != null)
                                {
                                    bool bIsHotkeyExists = false;

                                    // Same support test as ShowHotkeyList, except that every call
                                    // here goes through wndhkSettings.
                                    if (pCurrConfigArgs.systemTopology.dwNumOfPaths != 0)
                                    {
                                        for (uint uiPath = 0;
                                            uiPath < pCurrConfigArgs.systemTopology.dwNumOfPaths; uiPath++)
                                        {
                                            bIsHotkeyExists =
                                                wndhkSettings.GetIsHotkeySupported(uiCount,
                                                pCurrConfigArgs.systemTopology.pathInfo[uiPath].dwTargetId);

                                            if (bIsHotkeyExists)
                                            {
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        CUI_AVAILABLE_DISPLAYS availableDisplayInfo;
                                        availableDisplayInfo = new CUI_AVAILABLE_DISPLAYS();

                                        GfxUI.DataHandler.DisplayConfig.GetAvailableDevices(ref availableDisplayInfo);

                                        if (0 != availableDisplayInfo.dwTotalDisplays)
                                        {
                                            for (uint iCount = 0; iCount < availableDisplayInfo.dwTotalDisplays;
                                                ++iCount)
                                            {
                                                bIsHotkeyExists = wndhkSettings.GetIsHotkeySupported(uiCount,
                                                    availableDisplayInfo.DisplayDevices[iCount].ulCUIID);
                                                if (bIsHotkeyExists)
                                                {
                                                    break;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            bIsHotkeyExists = wndhkSettings.GetIsHotkeySupported(uiCount, 0);
                                        }
                                    }

                                    // The map update is limited to slots that have current text
                                    // and are supported by at least one display.
                                    if (wndhkSettings.HotKeys[uiCount].CurrentActionID != null && (bIsHotkeyExists == true))
                                    {
                                        string sHotKeyString = wndhkSettings.HotKeys[uiCount].StringID;

                                        //Check if hotkey ID exists in Customization Supported List. 
                                        //If ObjString != NULL, Hotkey exists in Customization Supported List.
                                        if (0 > sHotKeyString.Length)
                                        {
                                            HotKeyMap[uiCount].MapKeyAction = wndhkSettings.HotKeys[uiCount].CurrentActionID;
                                            HotKeyMap[uiCount].MapKeyString = wndhkSettings.HotKeys[uiCount].StringID;
                                        }
                                    }
                                    // The text box object is stored for the slot whatever the
                                    // support result was.
                                    HotKeyTxtBox[uiCount] = hKeyTextBox;
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }

                //update the single hkey copy to the application copy
                hkSettings = wndhkSettings;

                // hkSettings was set to wndhkSettings on the line above, so from here both names
                // refer to one object, and that object is returned.
                return wndhkSettings;
            }

            // null only when hkSettings was null on entry; wndhkSettings is then not adopted.
            return null;
        }

        /// <summary>
        /// Description: serves to detect changes made to the hotkeys
        ///              compares the backup data with the modified values and 
        ///              indicates if there are data changed in control
        ///              called on apply and called on cancel
        /// </summary>
        /// <param name=""></param>
        /// <returns></returns>
        public bool IsHotKeySettingsChanged()
        {
            // Reports whether the current settings differ from the hotkeysBackup snapshot.
            bool bIsChanged = false;

            // Without a backup, nothing is reported as changed.
            if (hotkeysBackup != null)
            {
                // A different enable state counts as a change without checking slots. Otherwise
                // the first slot whose text differs from the backup ends the scan with true.
                if (hkSettings.HotkeysEnabledInt == hotkeysBackup.HotkeysEnabledInt)
                {
                    for (uint uiCount = 0; uiCount < MAX_HOTKEY_COUNT; uiCount++)
                    {
                        if (hkSettings.HotKeys[uiCount].CurrentActionID != hotkeysBackup.HotKeys[uiCount].CurrentActionID)
                        {
                            bIsChanged = true;
                            break;
                        }
                    }
                }
                else
                {
                    bIsChanged = true;
                }
            }

            return bIsChanged;
        }
        #endregion

        #region private functions
        /// <summary>
        /// Description: Load controls for a given profile
        /// </summary>
        /// <param name=""></param>
        public void InitialiseControls()
        {
            // The name comes from OptionsMainPage, which HotkeyManagerLoaded syncs just before
            // calling this.
            string sSelectedprofileName = OptionsMainPage.GetCurrentSelectedProfileName();

            // Current settings: read live values, show them and take a backup. Other profiles:
            // load and show profile values without a new backup, so Cancel still returns to the
            // last live snapshot.
            if (ProfileUtils.IsCurrentSettings(sSelectedprofileName))
            {
                PrepareDataForCurrentSettingsAndShow();
            }
            else
            {
                // GetHotKeysFromProfile must run first, because InitializeHotkeyControls adopts
                // its wndhkSettings as hkSettings, which ShowHotkeyList then shows. When the
                // profile lacks hotkey data, the live settings were already shown, and these two
                // calls run again on them.
                GetHotKeysFromProfile(sSelectedprofileName);
                InitializeHotkeyControls();
                ShowHotkeyList(false, hkSettings);
            }
        }

        /// <summary>
        /// Description: reads the current hotkey settings and shows them
        /// </summary>
        private void PrepareDataForCurrentSettingsAndShow()
        {
            // Order matters: GetHotKeys builds wndhkSettings, InitializeHotkeyControls makes it
            // hkSettings, ShowHotkeyList filters and fills the rows, BackupCurrentSettings clones
            // the result and UpdateRestoreButton reads it.
            GetHotKeys();
            InitializeHotkeyControls();
            ShowHotkeyList(false, hkSettings);
            // The snapshot is taken after filtering, so slots blanked as unsupported are blank in
            // the backup too.
            BackupCurrentSettings();
            UpdateRestoreButton();
        }

        /// <summary>
        /// Description: update the display info
        ///              applicable only for hotkeys
        /// </summary>
        /// <param name=""></param>
        public void LoadData()
        {
            // Same flow as InitialiseControls; either one reloads the tab for the selected
            // profile.
            string sSelectedprofileName = OptionsMainPage.GetCurrentSelectedProfileName();

            if (ProfileUtils.IsCurrentSettings(sSelectedprofileName))
            {
                PrepareDataForCurrentSettingsAndShow();
            }
            else
            {
                GetHotKeysFromProfile(sSelectedprofileName);
                InitializeHotkeyControls();
                ShowHotkeyList(false, hkSettings);
            }
        }

        /// <summary>
        /// function to handle resizing
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HotkeysSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Keeps contentGrid at the control's new size on every resize.
            contentGrid.Width = e.NewSize.Width;
            contentGrid.Height = e.NewSize.Height;
        }
        #endregion

        /// <summary>
        /// Empty handler; key presses on the profile combo box get no handling here.
        /// </summary>
        private void ComboBoxProfilePreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {

        }

        /// <summary>
        /// Empty handler; profile selection changes are not handled in this method.
        /// </summary>
        private void ProfileSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
        }
    }
}
