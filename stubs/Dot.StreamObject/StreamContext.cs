// Dot.StreamObject: a small working replacement of the Dot.StreamObject ORM library, which can't be had.
// The context reads and writes entities over ADO.NET, through the provider that the connection string names.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.Reflection;

namespace Dot.StreamObject
{
    public class StreamContext
    {
        private ConnectionStringSettings _Settings;
        private DbConnection _Connection;
        private DbTransaction _Transaction;

        public StreamContext(string cDbName)
        {
            _Settings = ConfigurationManager.ConnectionStrings[cDbName];
            if (_Settings == null) throw new ConfigurationErrorsException("No connection string named '" + cDbName + "'");
        }

        /// <summary>true: one connection and transaction until Close; false: a connection per command.
        /// The transaction is deferred (ReadCommitted): it takes the write lock at its first write.</summary>
        public bool Writeable
        {
            get { return _Transaction != null; }
            set
            {
                if (value && _Transaction == null)
                {
                    _Connection = Open();
                    _Transaction = _Connection.BeginTransaction(IsolationLevel.ReadCommitted);
                }
            }
        }

        private DbConnection Open()
        {
            DbConnection objConnection = DbProviderFactories.GetFactory(_Settings.ProviderName).CreateConnection();
            objConnection.ConnectionString = _Settings.ConnectionString;
            objConnection.Open();
            return objConnection;
        }

        public void Commit()
        {
            if (_Transaction == null) return;
            _Transaction.Commit();
            _Transaction = _Connection.BeginTransaction(IsolationLevel.ReadCommitted);
        }

        public void RollBack()
        {
            if (_Transaction == null) return;
            _Transaction.Rollback();
            _Transaction = _Connection.BeginTransaction(IsolationLevel.ReadCommitted);
        }

        public void Close()
        {
            if (_Connection == null) return;
            _Transaction.Dispose();
            _Connection.Dispose();
            _Transaction = null;
            _Connection = null;
        }

        #region Commands
        /// <summary>Runs cSql with @p0.. set from objValues; objRead gets the reader of a query, null for a query it does not read.</summary>
        internal int Execute(string cSql, List<object> objValues, Action<IDataReader> objRead)
        {
            DbConnection objConnection = _Connection ?? Open();
            try
            {
                using (DbCommand objCommand = objConnection.CreateCommand())
                {
                    objCommand.CommandText = cSql;
                    objCommand.Transaction = _Transaction;
                    for (int i = 0; i < objValues.Count; i++)
                    {
                        DbParameter objParameter = objCommand.CreateParameter();
                        objParameter.ParameterName = "@p" + i;
                        objParameter.Value = objValues[i] ?? DBNull.Value;
                        objCommand.Parameters.Add(objParameter);
                    }
                    if (objRead == null) return objCommand.ExecuteNonQuery();
                    using (IDataReader objReader = objCommand.ExecuteReader())
                    {
                        objRead(objReader);
                    }
                    return 0;
                }
            }
            finally
            {
                if (objConnection != _Connection) objConnection.Dispose();
            }
        }
        #endregion

        #region Entities
        private static string Table(Type objType)
        {
            return EntityObject.Mappings(objType)[0].Value.TableName;
        }

        /// <summary>The mapped column that cColumn ("COLUMN" or "TABLE.COLUMN") names; no other name reaches the SQL.</summary>
        private static string Column(Type objType, string cColumn)
        {
            string _Column = cColumn.Substring(cColumn.IndexOf('.') + 1);
            foreach (KeyValuePair<PropertyInfo, AttributeMapping> objMapping in EntityObject.Mappings(objType))
            {
                if (String.Equals(objMapping.Value.ColumnName, _Column, StringComparison.OrdinalIgnoreCase)) return objMapping.Value.ColumnName;
            }
            throw new ArgumentException("No column " + cColumn + " in " + Table(objType));
        }

        private static string KeyWhere(EntityObject objEntity, List<object> objValues)
        {
            List<string> _Keys = new List<string>();
            foreach (KeyValuePair<PropertyInfo, AttributeMapping> objMapping in EntityObject.Mappings(objEntity.GetType()))
            {
                if (!objMapping.Value.PrimaryKey) continue;
                objValues.Add(objMapping.Key.GetValue(objEntity, null));
                _Keys.Add(objMapping.Value.ColumnName + " = @p" + (objValues.Count - 1));
            }
            return " WHERE " + String.Join(" AND ", _Keys);
        }

        private List<EntityObject> Select(Type objType, string cWhere, List<object> objValues, string cOrder, int iTop)
        {
            List<EntityObject> _Entitys = new List<EntityObject>();
            List<KeyValuePair<PropertyInfo, AttributeMapping>> _Mappings = EntityObject.Mappings(objType);
            string _Sql = "SELECT * FROM " + Table(objType) + cWhere + cOrder + (iTop > 0 ? " LIMIT " + iTop : "");
            Execute(_Sql, objValues, delegate(IDataReader objReader)
            {
                while (objReader.Read())
                {
                    EntityObject objEntity = (EntityObject) Activator.CreateInstance(objType);
                    foreach (KeyValuePair<PropertyInfo, AttributeMapping> objMapping in _Mappings)
                    {
                        object objData = objReader[objMapping.Value.ColumnName];
                        if (objData is DBNull) continue;
                        objMapping.Key.SetValue(objEntity, Convert.ChangeType(objData, objMapping.Key.PropertyType), null);
                    }
                    objEntity.Verified = true;
                    _Entitys.Add(objEntity);
                }
            });
            return _Entitys;
        }

        private List<EntityObject> Retrieve(CriteriaRetrieve objCriteria)
        {
            Type objType = objCriteria.EntityType;
            List<object> _Values = new List<object>();
            string _Where = objCriteria.NewCondition().ToSql(c => Column(objType, c), _Values);
            List<string> _Orders = new List<string>();
            foreach (string[] _Order in objCriteria.Orders)
            {
                _Orders.Add(Column(objType, _Order[0]) + _Order[1]);
            }
            return Select(objType, _Where == "" ? "" : " WHERE " + _Where, _Values,
                _Orders.Count == 0 ? "" : " ORDER BY " + String.Join(", ", _Orders), objCriteria.Top);
        }

        public List<T> RetrieveEntitys<T>(CriteriaRetrieve objCriteria) where T : EntityObject
        {
            return Retrieve(objCriteria).ConvertAll(e => (T) e);
        }

        /// <summary>The first entity that the criteria select, null when none.</summary>
        public EntityObject RetrieveEntity(CriteriaRetrieve objCriteria)
        {
            objCriteria.Top = 1;
            List<EntityObject> _Entitys = Retrieve(objCriteria);
            return _Entitys.Count == 0 ? null : _Entitys[0];
        }

        /// <summary>Loads the entity by its key into itself; Verified tells whether it was found.</summary>
        public EntityObject RetrieveEntity(EntityObject objEntity)
        {
            List<object> _Values = new List<object>();
            List<EntityObject> _Entitys = Select(objEntity.GetType(), KeyWhere(objEntity, _Values), _Values, "", 1);
            objEntity.Verified = _Entitys.Count > 0;
            if (objEntity.Verified)
            {
                foreach (KeyValuePair<PropertyInfo, AttributeMapping> objMapping in EntityObject.Mappings(objEntity.GetType()))
                {
                    objMapping.Key.SetValue(objEntity, objMapping.Key.GetValue(_Entitys[0], null), null);
                }
            }
            return objEntity;
        }

        /// <summary>Inserts an entity that is not Verified, else updates it by its key.</summary>
        public void SaveChanges(EntityObject objEntity)
        {
            List<object> _Values = new List<object>();
            List<string> _Columns = new List<string>();
            foreach (KeyValuePair<PropertyInfo, AttributeMapping> objMapping in EntityObject.Mappings(objEntity.GetType()))
            {
                _Values.Add(objMapping.Key.GetValue(objEntity, null));
                _Columns.Add(objMapping.Value.ColumnName);
            }
            string _Table = Table(objEntity.GetType());
            if (!objEntity.Verified)
            {
                Execute("INSERT INTO " + _Table + " (" + String.Join(", ", _Columns) + ") VALUES (@p"
                    + String.Join(", @p", _Columns.ConvertAll(c => _Columns.IndexOf(c).ToString())) + ")", _Values, null);
                objEntity.Verified = true;
                return;
            }
            List<string> _Sets = _Columns.ConvertAll(c => c + " = @p" + _Columns.IndexOf(c));
            Execute("UPDATE " + _Table + " SET " + String.Join(", ", _Sets) + KeyWhere(objEntity, _Values), _Values, null);
        }

        public void DeleteEntity(EntityObject objEntity)
        {
            List<object> _Values = new List<object>();
            Execute("DELETE FROM " + Table(objEntity.GetType()) + KeyWhere(objEntity, _Values), _Values, null);
            objEntity.Verified = false;
        }
        #endregion
    }

    /// <summary>The rows of a query, read once and walked with MoveNext.</summary>
    public class QueryRows
    {
        private StreamContext _Trans;
        private List<object[]> _Rows = new List<object[]>();
        private int _Index;

        public QueryRows(StreamContext objTrans)
        {
            _Trans = objTrans;
        }

        public string CommandText { get; set; } = "";
        /// <summary>Rows read at the most; 0 for all.</summary>
        public int Top { get; set; }
        /// <summary>The values of @p0, @p1, ... in CommandText.</summary>
        public List<object> Parameters { get; } = new List<object>();
        public List<string> Names { get; } = new List<string>();

        public void Open()
        {
            _Rows.Clear();
            Names.Clear();
            _Index = 0;
            _Trans.Execute(CommandText, Parameters, delegate(IDataReader objReader)
            {
                for (int i = 0; i < objReader.FieldCount; i++) Names.Add(objReader.GetName(i));
                while ((Top <= 0 || _Rows.Count < Top) && objReader.Read())
                {
                    object[] _Row = new object[objReader.FieldCount];
                    objReader.GetValues(_Row);
                    _Rows.Add(_Row);
                }
            });
        }

        public bool EOF
        {
            get { return _Index >= _Rows.Count; }
        }

        public object this[int i]
        {
            get { return _Rows[_Index][i] is DBNull ? "" : _Rows[_Index][i]; }
        }

        public void MoveNext()
        {
            _Index++;
        }

        public void Close()
        {
            _Rows.Clear();
        }
    }
}
