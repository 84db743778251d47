/*
 * Event data carrying one read-only string, set at construction.
 */
using System;

namespace Editor
{
    public class TextEventArgs : EventArgs
    {
        public TextEventArgs(string text)
        {
            _text = text;
        }

        private readonly string _text;

        public string Text { get { return _text; } }
    }
}
