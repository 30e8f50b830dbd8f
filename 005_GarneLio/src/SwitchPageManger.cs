using System;
using System.Collections.Generic;

namespace GarneLio
{
    /// <summary>
    /// The page history shared by every function diagram control: each shown page is pushed with
    /// the callback that brings it back, and PreviousPage and BackPage step back and forth through
    /// it. A push made while a step is being replayed is ignored, so stepping keeps the history.
    /// </summary>
    public class SwitchPageManger
    {
        private static readonly SwitchPageManger _instance = new SwitchPageManger();
        private readonly List<Action> _pages = new List<Action>();
        private int _current = -1;
        private bool _isSwitching;

        public static SwitchPageManger Instance()
        {
            return _instance;
        }

        public void Push<T>(Action<T> callback, T parameter)
        {
            if (_isSwitching)
            {
                return;
            }
            _pages.RemoveRange(_current + 1, _pages.Count - _current - 1);
            _pages.Add(() => callback(parameter));
            _current = _pages.Count - 1;
        }

        public void PreviousPage()
        {
            SwitchTo(_current - 1);
        }

        public void BackPage()
        {
            SwitchTo(_current + 1);
        }

        private void SwitchTo(int index)
        {
            if (index < 0 || index >= _pages.Count)
            {
                return;
            }
            _current = index;
            _isSwitching = true;
            try
            {
                _pages[index]();
            }
            finally
            {
                _isSwitching = false;
            }
        }
    }
}
