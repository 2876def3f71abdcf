// Stand-in for System.Web.Helpers.Json of ASP.NET Web Pages (package Microsoft.AspNet.WebPages,
// which does not restore here). Only Decode(string) is provided: parsing is done by
// JavaScriptSerializer and objects are wrapped so that members are read dynamically.
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Web.Script.Serialization;

namespace System.Web.Helpers
{
    public static class Json
    {
        public static dynamic Decode(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return null;
            }
            return Wrap(new JavaScriptSerializer().DeserializeObject(value));
        }

        private static object Wrap(object value)
        {
            if (value is IDictionary<string, object> dictionary)
            {
                return new DynamicJsonObject(dictionary);
            }
            if (value is object[] array)
            {
                return array.Select(Wrap).ToArray();
            }
            return value;
        }

        private class DynamicJsonObject : DynamicObject
        {
            private readonly Dictionary<string, object> values;

            public DynamicJsonObject(IDictionary<string, object> source)
            {
                values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                foreach (var pair in source)
                {
                    values[pair.Key] = Wrap(pair.Value);
                }
            }

            public override bool TryGetMember(GetMemberBinder binder, out object result)
            {
                // A member the JSON does not hold reads as null.
                values.TryGetValue(binder.Name, out result);
                return true;
            }

            public override IEnumerable<string> GetDynamicMemberNames()
            {
                return values.Keys;
            }
        }
    }
}
