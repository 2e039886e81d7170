/*
 * View model for an on-screen keyboard overlay that edits a text value and hands the result to a
 * callback. The constructor picks one of three key layouts; each layout stores its rows as lists
 * of character sets indexed by one shared shift index, so the Shift command cycles that index and
 * re-announces every row property for the view to redraw. Text changes pass through an optional
 * per-value validator, Accept is gated by an optional whole-value validator, and Cancel and Accept
 * both close the overlay through Finish. When hiding is on, the live value sits in a PasswordBox
 * passed in as the command parameter and is copied back into Text before accepting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using ToolControlSystem;
using ToolControlSystem.Enums;
using ToolControlSystem.LocalizedText;

namespace ToolControlGUI.Shared
{
    public class TouchScreenKeyboardOverlayVM : AbstractOverlayVM
    {
        /// <summary>
        /// Hiding variant: no validators are attached, so any text is accepted.
        /// </summary>
        public TouchScreenKeyboardOverlayVM(IDisplayManagerInfo info, TouchScreenKeyboardKeySets keySet, string userPrompt, string initialValue, int maxLength, 
                                            Action<string> callback, bool hideText) 
                                          : this(info, keySet, userPrompt, initialValue, maxLength, callback, hideText, null, null)
        {
        }

        /// <summary>
        /// Validating variant: text hiding is never offered.
        /// </summary>
        public TouchScreenKeyboardOverlayVM(IDisplayManagerInfo info, TouchScreenKeyboardKeySets keySet, string userPrompt, string initialValue, int maxLength, 
                                            Action<string> callback,
                                            Func<string, bool> validator = null,
                                            Func<string, bool> byCharValidator = null) 
                                          : this(info, keySet, userPrompt, initialValue, maxLength, callback, false, validator, byCharValidator)
        {
        }

        /// <summary>
        /// The validators are stored before Text is assigned because the Text setter consults the
        /// per-value validator; if that validator rejects initialValue, mText stays null.
        /// </summary>
        private TouchScreenKeyboardOverlayVM(IDisplayManagerInfo info, TouchScreenKeyboardKeySets keySet, string userPrompt, string initialValue, int maxLength,
                                            Action<string> callback, bool hideText = false,
                                                    Func<string, bool> validator = null,
                                            Func<string, bool> byCharValidator = null)
                                                  : base(info, 0, null)
        {
            mValidator = validator;
            mByCharValidator = byCharValidator;
            SupportsHideText = hideText;
            TextIsHidden = hideText;
            ForceUpperCase = keySet == TouchScreenKeyboardKeySets.SerialNumberEntry;
            // Must run before the view reads the row properties, which index lists this call
            // creates.
            KeySetInit(keySet);

            UserPrompt = userPrompt;


            mShiftIndex = 0;
            mCallback = callback;
            Text = initialValue ?? string.Empty;
            MaxLength = maxLength;

            CancelCommand = new AdvancedCommand(info.ErrorHandlerFactory, ConditionLocations.TSKO_Cancel, HandlerType.DisplayOverlay_Background)
            {
                CanExecuteDelegate = (x) =>
                {
                    return true;
                },
                ExecuteDelegate = (x) =>
                {
                    CancelCommandExecute();
                }
            };

            AcceptCommand = new AdvancedCommand(info.ErrorHandlerFactory, ConditionLocations.TSKO_Accept, HandlerType.DisplayOverlay_Background)
            {
                CanExecuteDelegate = (x) =>
                {
                    return AcceptCommandCanExecute();
                },
                ExecuteDelegate = (x) =>
                {
                    AcceptCommandExecute(x);
                }
            };

            ShiftCommand = new AdvancedCommand(info.ErrorHandlerFactory, ConditionLocations.TSKO_Shift, HandlerType.DisplayOverlay_Background)
            {
                CanExecuteDelegate = (x) =>
                {
                    return ShiftCommandCanExecute();
                },
                ExecuteDelegate = (x) =>
                {
                    ShiftCommandExecute();
                }
            };

            ToggleShowHideTextCommand = new AdvancedCommand(info.ErrorHandlerFactory, ConditionLocations.TSKO_ToggleShowHideText, HandlerType.DisplayOverlay_Background)
            {
                CanExecuteDelegate = (x) =>
                {
                    return ToggleShowHideTextCommandCanExecute();
                },
                ExecuteDelegate = (x) =>
                {
                    ToggleShowHideTextCommandExecute(x);
                }
            };
        }

        private void KeySetInit(TouchScreenKeyboardKeySets keySet)
        {
            switch (keySet)
            {
                case TouchScreenKeyboardKeySets.FullKeyboard:
                    FullKeyboardCharSetInit();
                    break;
                case TouchScreenKeyboardKeySets.SerialNumberEntry:
                    SerialNumberCharSetInit();
                    break;
                case TouchScreenKeyboardKeySets.TenKey:
                    TenKeyCharSetInit();
                    break;
                default:
                    // An unhandled key set makes construction itself fail.
                    throw new NotImplementedException("Keyset " + keySet.ToString() + " not implemented");
            }
        }

        /// <summary>
        /// Only one character set per row, so the shift index stays 0 and Shift is disabled.
        /// </summary>
        private void SerialNumberCharSetInit()
        {
            ShiftKeySupported = false;

            mShiftIndex = 0;

            mCharSetsRow1 = new List<IEnumerable<char>> { "0123456789".ToCharArray() };

            mCharSetsRow2 = new List<IEnumerable<char>> { "QWERTYUP".ToCharArray() };

            mCharSetsRow3 = new List<IEnumerable<char>> { "ASDFGHJKL".ToCharArray() };

            mCharSetsRow4 = new List<IEnumerable<char>> { "ZXCVBNM".ToCharArray() };

            mShiftKeySymbolSet = new List<string> { string.Empty };
        }

        /// <summary>
        /// Rows follow a numeric keypad layout; this is the only layout that sets UseTenKeyFormat.
        /// </summary>
        private void TenKeyCharSetInit()
        {
            UseTenKeyFormat = true;
            ShiftKeySupported = false;

            mShiftIndex = 0;

            mCharSetsRow1 = new List<IEnumerable<char>> { "789".ToCharArray() };

            mCharSetsRow2 = new List<IEnumerable<char>> { "456".ToCharArray() };

            mCharSetsRow3 = new List<IEnumerable<char>> { "123".ToCharArray() };

            mCharSetsRow4 = new List<IEnumerable<char>> { "0".ToCharArray() };

            mShiftKeySymbolSet = new List<string> { string.Empty };
        }

        /// <summary>
        /// Each row holds three sets from localized resources: index 0 lowercase, 1 uppercase, 2
        /// the alternate characters. mShiftKeySymbolSet has one label per index, so the shift index
        /// is always valid for every list.
        /// </summary>
        private void FullKeyboardCharSetInit()
        {
            ShiftKeySupported = true;

            mShiftIndex = 0;

            string row1Allowed = GUIStrings.KeypadRow1;
            mCharSetsRow1 = new List<IEnumerable<char>>
            {
                row1Allowed.ToLower().ToCharArray(),
                row1Allowed.ToUpper().ToCharArray(),
                GUIStrings.KeypadRow1Alt.ToCharArray()
            };

            string row2Allowed = GUIStrings.KeypadRow2;
            mCharSetsRow2 = new List<IEnumerable<char>>
            {
                row2Allowed.ToLower().ToCharArray(),
                row2Allowed.ToUpper().ToCharArray(),
                GUIStrings.KeypadRow2Alt.ToCharArray()
            };

            string row3Allowed = GUIStrings.KeypadRow3;
            mCharSetsRow3 = new List<IEnumerable<char>>
            {
                row3Allowed.ToLower().ToCharArray(),
                row3Allowed.ToUpper().ToCharArray(),
                GUIStrings.KeypadRow3Alt.ToCharArray()
            };

            string row4Allowed = GUIStrings.KeypadRow4;
            mCharSetsRow4 = new List<IEnumerable<char>>
            {
                row4Allowed.ToLower().ToCharArray(),
                row4Allowed.ToUpper().ToCharArray(),
                GUIStrings.KeypadRow4Alt.ToCharArray()
            };

            mShiftKeySymbolSet = new List<string> { GUIStrings.KeyboardUpperCaseSymbol, GUIStrings.KeyboardSymbolsSymbol, GUIStrings.KeyboardLowerCaseSymbol };
        }

        // Array used to generate keypad rows
        public IEnumerable<char> CharSetRow1Current => mCharSetsRow1?[mShiftIndex];

        public IEnumerable<char> CharSetRow2Current => mCharSetsRow2?[mShiftIndex];

        public IEnumerable<char> CharSetRow3Current => mCharSetsRow3?[mShiftIndex];

        public IEnumerable<char> CharSetRow4Current => mCharSetsRow4?[mShiftIndex];

        /// <summary>
        /// Also indexed by mShiftIndex, so the shift key label changes together with the rows.
        /// </summary>
        public string ShiftKeySymbol => mShiftKeySymbolSet?[mShiftIndex];

        public ICommand CancelCommand { get; }
        public ICommand AcceptCommand { get; }
        public ICommand ShiftCommand { get; }
        public ICommand ToggleShowHideTextCommand { get; }

        public int MaxLength { get; }

        public bool ShiftKeySupported { get; private set; }
        public bool UseTenKeyFormat { get; private set; }

        public string UserPrompt { get; }

        public bool SupportsHideText { get; }

        public bool ForceUpperCase { get; }

        public bool TextIsHidden
        {
            get => mTextIsHidden;
            set
            {
                mTextIsHidden = value;
                OnPropertyChanged("TextIsHidden");
            }
        }

        public string Text
        {
            get => mText;
            set
            {
                // A rejected value leaves mText unchanged, yet the notification still fires so a
                // bound view snaps back to the kept text; e.g. a digits-only validator turns an
                // attempted "12a" back into "12".
                if (mByCharValidator?.Invoke(value) ?? true)
                {
                    mText = value;
                }

                OnPropertyChanged("Text");
            }
        }

        private Action<string> mCallback;

        private int mShiftIndex;

        private Func<string, bool> mValidator;
        private Func<string, bool> mByCharValidator;

        private List<IEnumerable<char>> mCharSetsRow1;
        private List<IEnumerable<char>> mCharSetsRow2;
        private List<IEnumerable<char>> mCharSetsRow3;
        private List<IEnumerable<char>> mCharSetsRow4;

        private List<string> mShiftKeySymbolSet;

        private bool mTextIsHidden;

        private string mText;

        private void CancelCommandExecute()
        {
            Finish(null);
        }

        private bool AcceptCommandCanExecute()
        {
            // Checks Text, not the PasswordBox, so in hidden mode the validator sees the value
            // last copied into Text.
            return mValidator?.Invoke(Text) ?? true;
        }

        /// <summary>
        /// In hidden mode the command parameter must be the PasswordBox; otherwise the cast yields
        /// null and reading Password throws.
        /// </summary>
        private void AcceptCommandExecute(object pwBox)
        {
            if (TextIsHidden)
            {
                // Copy the value back from Password
                var pwb = pwBox as PasswordBox;
                Text = pwb.Password;
            }

            Finish(Text);
        }

        private bool ShiftCommandCanExecute()
        {
            return ShiftKeySupported;
        }

        /// <summary>
        /// Cycles through the sets, e.g. with three labels 0→1→2→0; the modulo-style wrap uses the
        /// label count as the number of sets.
        /// </summary>
        private void ShiftCommandExecute()
        {
            mShiftIndex += 1;
            if (mShiftIndex > mShiftKeySymbolSet.Count - 1)
            {
                mShiftIndex = 0;
            }

            OnPropertyChanged("ShiftKeySymbol");
            OnPropertyChanged("CharSetRow1Current");
            OnPropertyChanged("CharSetRow2Current");
            OnPropertyChanged("CharSetRow3Current");
            OnPropertyChanged("CharSetRow4Current");
        }

        private bool ToggleShowHideTextCommandCanExecute()
        {
            return SupportsHideText;
        }

        private void ToggleShowHideTextCommandExecute(object pwBox)
        {
            // The typed value moves between Text and the PasswordBox, so showing or hiding keeps it.
            var pwb = pwBox as PasswordBox;
            // When hidden, the PasswordBox holds the live value, so it is copied into Text before
            // the flag flips.
            if (TextIsHidden)
            {
                Text = pwb.Password;
            }
            else
            {
                pwb.Password = Text ?? string.Empty;
            }

            TextIsHidden = !TextIsHidden;
        }

        /// <summary>
        /// Cancel passes null and Accept passes the final text, so the callback can tell the two
        /// apart; OnFinished runs before the callback.
        /// </summary>
        private void Finish(string result)
        {
            OnFinished();
            mCallback?.Invoke(result);
        }
    }
} // namespace ToolControlGUI.Shared
