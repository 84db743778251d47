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
            return new CommandListHistoryIterator(_commands, _commands.Count - 1);
        }
    }

    /// <summary>
    /// Stands on an entry, or gives "" on an empty history; it steps no further than the oldest
    /// and the newest entry.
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
            return _index < 0 ? "" : _commands[_index];
        }

        internal void Increment()
        {
            if (_index < _commands.Count - 1)
            {
                _index++;
            }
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
