using System.Collections.Generic;
using System.Dynamic;

namespace DALSARIO.EW3D.Data.Import.SurveyPoint
{
    /// <summary>
    /// One imported row: values by column name, reachable by index and as dynamic members so that
    /// a grid can bind to the columns.
    /// </summary>
    public class BindableDynamicDictionary : DynamicObject
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        /// <summary>
        /// A name not set reads as null.
        /// </summary>
        public object this[string name]
        {
            get => _values.TryGetValue(name, out var value) ? value : null;
            set => _values[name] = value;
        }

        public override IEnumerable<string> GetDynamicMemberNames() => _values.Keys;

        public override bool TryGetMember(GetMemberBinder binder, out object result) =>
            _values.TryGetValue(binder.Name, out result);

        public override bool TrySetMember(SetMemberBinder binder, object value)
        {
            _values[binder.Name] = value;
            return true;
        }
    }
}
