/*
 * Carries the fields that StartupParameterHelper writes into a startup parameter's sub-elements,
 * and the Index and Value it reads when updating one.
 */
namespace CodeBase.Utils.EtherCat
{
    public class StartupParameterValues
    {
        public string Name
        {
            get;
            set;
        }

        public string Comment
        {
            get;
            set;
        } = string.Empty;

        /// <summary>
        /// Null lets AddStartupParameter pick the first free id; the helper fills it in when an id
        /// is passed to an update or replace.
        /// </summary>
        public long? Id
        {
            get; set;
        }

        public long Index
        {
            get; set;
        }

        /// <summary>
        /// Widened to long and written as hex text.
        /// </summary>
        public int SubIndex
        {
            get;
            set;
        }

        public string Value
        {
            get;
            set;
        }

        public long BitSize
        {
            get;
            set;
        }

        public bool AbortIfError
        {
            get;
            set;
        }

        public bool JumpToLine
        {
            get;
            set;
        }

        public long Line
        {
            get;
            set;
        }

        public long Transition
        {
            get;
            set;
        }

        public bool Complete
        {
            get;
            set;
        }
    }
}
