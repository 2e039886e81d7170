/*
 * Display wrapper that lets a screen object be chosen in a selector. It pairs the object with a
 * select command, a background colour string, change-notifying visibility, an optional grouping
 * and a tooltip. The three constructors take a ready command, an action on the object, or a bare
 * label with a parameterless action and an optional System.Drawing colour. Actions are wrapped in
 * an AdvancedCommand that is disabled when the action is null.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Common;
using ToolControlSystem;
using ToolControlSystem.DisplayClasses;
using ToolControlSystem.Enums;
using ToolControlSystem.Interfaces;

namespace ToolControlGUI.Shared.SelectorLists
{
    public class ScreenObjectSelectorDisplay : NotifyPropertyChangedBase, IScreenObject, I_IdObject
    {
        /// <summary>
        /// Casts the wrapped object, so Id throws InvalidCastException if ScreenObject does not
        /// implement I_IdObject.
        /// </summary>
        public int Id => ((I_IdObject)ScreenObject).Id;

        public string DisplayName => ScreenObject.DisplayName;

        public string Grouping { get; }
        public string ToolTip { get; }

        public IScreenObject ScreenObject { get; }

        public ICommand SelectCommand { get; }

        public string Background { get; }

        private bool mIsVisible;

        public bool IsVisible
        {
            get => mIsVisible;
            set
            {
                // PropertyChanged is raised only on an actual change.
                if (value != mIsVisible)
                {
                    mIsVisible = value;
                    OnPropertyChanged(nameof(IsVisible));
                }
            }
        }


        public ScreenObjectSelectorDisplay(IScreenObject screenObject, ICommand selectCommand, string background = null, bool isVisible = true, string grouping = null, string toolTip = null)
        {
            ScreenObject = screenObject;
            SelectCommand = selectCommand;
            // A null background falls back to the application resource "StdBackgroundColor" as a
            // string, and FindResource throws if that resource is missing.
            Background = background ?? Application.Current.FindResource("StdBackgroundColor").ToString();
            // The field starts false, so PropertyChanged is raised here only when isVisible is
            // true.
            IsVisible = isVisible;
            Grouping = grouping;
            ToolTip = toolTip;
        }

        public ScreenObjectSelectorDisplay(IScreenObject screenObject, Action<IScreenObject> selectAction, IErrorHandlerFactory errorHandler, string background = null, bool isVisible = true, string grouping = null, string toolTip = null)
           : this(screenObject, ConvertActionToCommand(selectAction, errorHandler), background, isVisible, grouping, toolTip) { }

        /// <summary>
        /// The chained constructor first stores the resource default, and a supplied colour then
        /// replaces it with hex RGB. R=255, G=0, B=16 gives "#FF0010", and the alpha channel is
        /// dropped.
        /// </summary>
        public ScreenObjectSelectorDisplay(string selectorString, Action selectAction, IErrorHandlerFactory errorHandler, System.Drawing.Color? background = null, bool isVisible = true, string grouping = null, string toolTip = null)
           : this(ConvertSelectorStringToScreenObject(selectorString), ConvertActionToCommand(selectAction, errorHandler), null, isVisible, grouping, toolTip)
        {
            if (background != null)
            {
                Background = $"#{background.Value.R:X2}{background.Value.G:X2}{background.Value.B:X2}";
            }
        }

        /// <summary>
        /// The command parameter must be an IScreenObject or null, otherwise the cast in
        /// ExecuteDelegate throws.
        /// </summary>
        private static ICommand ConvertActionToCommand(Action<IScreenObject> theAction, IErrorHandlerFactory errorHandler)
        {
            return new AdvancedCommand(errorHandler, ConditionLocations.ScreenObjectSelector_ExecuteSelectAction)
            {
                CanExecuteDelegate = x => theAction != null,
                ExecuteDelegate = x => theAction((IScreenObject)x),
            };
        }

        /// <summary>
        /// The adapter ignores the command parameter. A null action stays null, so the resulting
        /// command stays disabled.
        /// </summary>
        private static ICommand ConvertActionToCommand(Action theAction, IErrorHandlerFactory errorHandler)
        {
            return ConvertActionToCommand(theAction == null ? (Action<IScreenObject>)null : x => theAction(), errorHandler);
        }

        /// <summary>
        /// Label-only entries are wrapped in a NameId built from -1 and the string.
        /// </summary>
        private static NameId ConvertSelectorStringToScreenObject(string selectorString) => new NameId(-1, selectorString);
    }
}
