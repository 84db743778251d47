using System;
using System.Collections.Generic;

namespace Editor
{
    /// <summary>
    /// The commands run so far, oldest first.
    /// </summary>
    class CommandListHistory
    {
        private readonly List<string> _commands = new List<string>();

        internal void Add(string command)
        {
            _commands.Add(command);
        }

        internal CommandListHistoryIterator GetEndIterator()
        {
            return new CommandListHistoryIterator(_commands, _commands.Count);
        }
    }

    /// <summary>
    /// Stands on an entry, or past the newest at first, where it gives ""; it steps no further
    /// than the oldest and the newest entry.
    /// </summary>
    class CommandListHistoryIterator
    {
        private readonly List<string> _commands;
        private int _index;

        internal CommandListHistoryIterator(List<string> commands, int index)
        {
            _commands = commands;
            _index = index;
        }

        internal string GetValue()
        {
            return _index < 0 || _index >= _commands.Count ? "" : _commands[_index];
        }

        internal void Increment()
        {
            _index = Math.Min(_index + 1, _commands.Count - 1);
        }

        internal void Decrement()
        {
            if (_index > 0)
            {
                _index--;
            }
        }
    }
}
