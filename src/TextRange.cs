/*
 * Mutable value type for a span of text given by start and end offsets, with the length derived as
 * end minus start; e.g. start 2 and end 7 give length 5. Nothing keeps end at or after start.
 */
namespace Editor
{
    struct TextRange
    {
        private int _start;
        private int _end;
        public int Length
        {
            get
            {
                return _end - _start ;
            }
        }
        public int End
        {
            get
            {
                return _end;
            }
            set
            {
                _end = value;
            }
        }

        public int Start
        {
            get
            {
                return _start;
            }
            set
            {
                _start = value;
            }
        }
    }
}
