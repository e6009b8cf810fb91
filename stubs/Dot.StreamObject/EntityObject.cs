// Dot.StreamObject: a small working replacement of the Dot.StreamObject ORM library, which can't be had.
// Entities, their column mappings and the criteria that select them, written from what this program calls.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Dot.StreamObject
{
    [AttributeUsage(AttributeTargets.Property)]
    public class AttributeMapping : Attribute
    {
        public string TableName { get; set; } = "";
        public string ColumnName { get; set; } = "";
        public string Name { get; set; } = "";
        public bool PrimaryKey { get; set; }
    }

    public class EntityObject
    {
        public bool Verified { get; set; }

        internal static List<KeyValuePair<PropertyInfo, AttributeMapping>> Mappings(Type objType)
        {
            List<KeyValuePair<PropertyInfo, AttributeMapping>> _Mappings = new List<KeyValuePair<PropertyInfo, AttributeMapping>>();
            foreach (PropertyInfo objProperty in objType.GetProperties())
            {
                AttributeMapping objMapping = (AttributeMapping) Attribute.GetCustomAttribute(objProperty, typeof(AttributeMapping));
                if (objMapping != null)
                {
                    _Mappings.Add(new KeyValuePair<PropertyInfo, AttributeMapping>(objProperty, objMapping));
                }
            }
            return _Mappings;
        }
    }

    public class Condition
    {
        private List<string[]> _Terms = new List<string[]>();
        private List<Condition> _Group = new List<Condition>();

        /// <summary>A condition of the OR group that is AND-ed to this one's own terms.</summary>
        public Condition NewCondition()
        {
            Condition objCondition = new Condition();
            _Group.Add(objCondition);
            return objCondition;
        }

        public void Equals(string cColumn, string cValue) { Add(cColumn, "=", cValue); }
        public void GreaterThan(string cColumn, string cValue) { Add(cColumn, ">", cValue); }
        public void LessThan(string cColumn, string cValue) { Add(cColumn, "<", cValue); }
        /// <summary>The column contains the value.</summary>
        public void Expression(string cColumn, string cValue) { Add(cColumn, "LIKE", cValue); }

        private void Add(string cColumn, string cOperator, string cValue)
        {
            if (String.IsNullOrEmpty(cColumn) || String.IsNullOrEmpty(cValue)) return;
            _Terms.Add(new string[] { cColumn, cOperator, cValue });
        }

        /// <summary>The SQL of the condition, "" when empty; column names go through objColumn, values into objValues.</summary>
        internal string ToSql(Func<string, string> objColumn, List<object> objValues)
        {
            List<string> _Ands = new List<string>();
            foreach (string[] _Term in _Terms)
            {
                objValues.Add(_Term[1] == "LIKE" ? "%" + _Term[2] + "%" : _Term[2]);
                _Ands.Add(objColumn(_Term[0]) + " " + _Term[1] + " @p" + (objValues.Count - 1));
            }
            List<string> _Ors = new List<string>();
            foreach (Condition objCondition in _Group)
            {
                string _Sql = objCondition.ToSql(objColumn, objValues);
                if (_Sql != "") _Ors.Add(_Sql);
            }
            if (_Ors.Count > 0) _Ands.Add("(" + String.Join(" OR ", _Ors) + ")");
            return _Ands.Count == 0 ? "" : "(" + String.Join(" AND ", _Ands) + ")";
        }
    }

    public class CriteriaRetrieve
    {
        private Condition _Condition;
        internal List<string[]> Orders = new List<string[]>();

        public CriteriaRetrieve(Type objType)
        {
            EntityType = objType;
        }

        public Type EntityType { get; private set; }
        /// <summary>Rows at the most; 0 for all.</summary>
        public int Top { get; set; }

        /// <summary>The criteria's condition.</summary>
        public Condition NewCondition()
        {
            if (_Condition == null) _Condition = new Condition();
            return _Condition;
        }

        public void OrderBy(string cColumn, bool bAscending)
        {
            Orders.Add(new string[] { cColumn, bAscending ? " ASC" : " DESC" });
        }
    }
}
