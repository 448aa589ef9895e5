/*
 * Stand-in for the chart library (Abt.Controls.SciChart), which no package registry here serves.
 * Commands run their delegates; the viewport manager, themes and label provider only affect
 * drawing, which this stand-in does not do.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;

namespace Abt.Controls.SciChart
{
    public class ActionCommand : ICommand
    {
        private readonly Action _action;

        public ActionCommand(Action action)
        {
            _action = action;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            _action();
        }
    }

    public class ActionCommand<T> : ICommand
    {
        private readonly Action<T> _action;

        public ActionCommand(Action<T> action)
        {
            _action = action;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            _action((T)parameter);
        }
    }

    public interface IChildPane
    {
    }

    public interface IViewportManager
    {
        void AnimateZoomExtents(TimeSpan duration);
    }

    public class DefaultViewportManager : IViewportManager
    {
        public void AnimateZoomExtents(TimeSpan duration)
        {
        }
    }

    public static class ThemeManager
    {
        /// <summary>
        /// No themes: this stand-in draws nothing.
        /// </summary>
        public static IEnumerable<string> AllThemes
        {
            get { return new string[0]; }
        }
    }

    /// <summary>
    /// Date label format for a category axis.
    /// </summary>
    public class CategoryDateTimeAxisLabelProvider
    {
        private string _formatString;

        public void SetFormatString(string formatString)
        {
            _formatString = formatString;
        }
    }
}
