using System;
using System.Collections.Generic;

namespace GarneLio
{
    /// <summary>
    /// The page history shared by every function diagram control. The host pushes the page it
    /// leaves, with the callback that brings it back; PreviousPage returns to the last page left
    /// and BackPage goes forward again. The page left while stepping is pushed on the other side,
    /// and a new push outside a step drops the forward pages.
    /// </summary>
    public class SwitchPageManger
    {
        private static readonly SwitchPageManger _instance = new SwitchPageManger();
        private readonly List<Action> _previous = new List<Action>();
        private readonly List<Action> _next = new List<Action>();
        // -1 while stepping back, 1 while stepping forward, 0 otherwise.
        private int _direction;

        public static SwitchPageManger Instance()
        {
            return _instance;
        }

        public void Push<T>(Action<T> callback, T parameter)
        {
            Action page = () => callback(parameter);
            if (_direction < 0)
            {
                _next.Add(page);
                return;
            }
            if (_direction == 0)
            {
                _next.Clear();
            }
            _previous.Add(page);
        }

        public void PreviousPage()
        {
            Step(_previous, -1);
        }

        public void BackPage()
        {
            Step(_next, 1);
        }

        private void Step(List<Action> pages, int direction)
        {
            if (pages.Count == 0)
            {
                return;
            }
            Action page = pages[pages.Count - 1];
            pages.RemoveAt(pages.Count - 1);
            _direction = direction;
            try
            {
                page();
            }
            finally
            {
                _direction = 0;
            }
        }
    }
}
