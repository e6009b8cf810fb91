/*
 * Reads and maintains SALTERM records keyed by SALES_TERM, with TERM_NAME01 as the only other
 * editable field. The caller sets the inherited Trans, ZZLiveBlock and ZZLOGON_ID, then calls
 * Initialize so the helper objects get them before any other method runs. Search, Retrieves,
 * AddNew, Update and Delete each first check a right on "UID02149A" through _DocsPermission. They
 * report problems by adding a LogisticException to the entity and returning it, not by throwing.
 * Search fills a grid from the QID02149A query, Retrieves loads one record for navigation, and
 * AddNew, Update and Delete run Verify or a key check before writing through Trans.
 */
using System;
using System.Data;
using System.Web;
using System.Collections.Generic;

using Dot.StreamObject;

using Ixlelin.Entity;
using Ixlelin.Framework;
using Ixlelin.Framework.Util;
using Ixlelin.Framework.Business;

namespace Ixlelin.UserPanel
{ 
	public class UID02149AM : BLogic
	{	
		private const string ZFILE_NAME = "UID02149AM";
		private const string IXLELIN_EDITION = "MIN";
		
		/// <summary>
		/// Reassigned at the start of each query in Update and Delete, so it only describes the
		/// most recent call.
		/// </summary>
		private CriteriaRetrieve objRetrieveEntity;
		private List<EntityObject> objEntityContainer;
		/// <summary>
		/// Shared by Retrieves, Update and Delete; each replaces it with a fresh condition from its
		/// own CriteriaRetrieve before adding terms.
		/// </summary>
		private Condition objCondition;
		
		#region Declare of the Library Function
		/// <summary>
		/// Its UID_CODE is set in the constructor, and Default uses it to supply field values.
		/// </summary>
		private ZZDefault objDefault = new ZZDefault();		///Jobs Interface Define
		private ZZDataPermission _DataPermission = new ZZDataPermission();
		private ZZDocsPermission _DocsPermission = new ZZDocsPermission();
		private ZZSetting _Setting = new ZZSetting();
		private XConvert _Convert = new XConvert();
		#endregion
		
		public UID02149AM()
		{ 
		    objDefault.UID_CODE = "UID02149A";				///Jobs Interface Register
        }
        
        /// <summary>
        /// The helpers copy the base values at this moment, so base.Trans, ZZLiveBlock and
        /// ZZLOGON_ID must already be set.
        /// </summary>
        public void Initialize()
		{ 
			objDefault.ZZLiveBlock = base.ZZLiveBlock;
			objDefault.Trans = base.Trans;
			objDefault.ZZLOGON_ID = base.ZZLOGON_ID;
			
			_Convert.ZZLiveBlock = base.ZZLiveBlock;
			_Convert.Trans = base.Trans;
			
			_DataPermission.ZZLiveBlock = base.ZZLiveBlock;
			_DataPermission.Trans = base.Trans;
			_DataPermission.TABLE_NAME = "SALTERM";
			_DataPermission.ZZLOGON_ID = base.ZZLOGON_ID;
			// Computes the data-level rights for SALTERM and this logon once; AccessCondition in
			// Retrieves runs after it, and AddNew repeats the call before reading ACCESS_AUTH.
			_DataPermission.DataAccessRight();
			
			_DocsPermission.ZZLiveBlock = base.ZZLiveBlock;
			_DocsPermission.Trans = base.Trans;
			
			_Setting.ZZLOGON_ID = base.ZZLOGON_ID;
			_Setting.Trans = base.Trans;
        }

#region Verify Function
		/// <summary>
		/// Works on the entity in place and returns the same object, with any earlier exceptions
		/// kept; a blank key and a blank name give two DataMiss entries.
		/// </summary>
		public UID02149AE Verify(UID02149AE _Entity)
		{
			// SALES_TERM must not be null, because Trim is called on it before any check.
			_Entity.SALES_TERM = _Entity.SALES_TERM.Trim();
	
			if (Util.IsNullOrEmpty(_Entity.SALES_TERM)) 
			{
				_Entity.Exceptions.Add(new LogisticException("SALES_TERM", "DataMiss", ""));
			}
			
			if (Util.IsNullOrEmpty(_Entity.TERM_NAME01)) 
			{
				_Entity.Exceptions.Add(new LogisticException("TERM_NAME01", "DataMiss", ""));
			}
			return _Entity;
		}
		
		/// <summary>
		/// The new list holds the same entity objects, which the single-entity Verify changes in
		/// place.
		/// </summary>
		public List<UID02149AE> Verify(List<UID02149AE> _Entitys) 
		{
			List<UID02149AE> _Entitys1 = new List<UID02149AE>();
			
			foreach (UID02149AE _Entity in _Entitys) 
			{
				_Entitys1.Add(Verify(_Entity));
			}
			return _Entitys1;
		}
#endregion

#region Default Function
		/// <summary>
		/// objDefault decides each field from the field name and its current value, and the result
		/// replaces that field.
		/// </summary>
		public UID02149AE Default(UID02149AE _Entity)
		{
			_Entity.SALES_TERM = objDefault.getDefault("SALES_TERM", _Entity.SALES_TERM);
			_Entity.TERM_NAME01 = objDefault.getDefault("TERM_NAME01", _Entity.TERM_NAME01);
			return _Entity;
		}
		
		/// <summary>
		/// Returns a new list holding the same entity objects as the input.
		/// </summary>
		public List<UID02149AE> Default(List<UID02149AE> _Entitys) 
		{
			List<UID02149AE> _Entitys1 = new List<UID02149AE>();
			
			foreach (UID02149AE _Entity in _Entitys) 
			{
				_Entitys1.Add(Default(_Entity));
			}
			return _Entitys1;
		}
#endregion

		/// <summary>
		/// Returns the matching rows as a Wxf grid in _Entity.Wxf rather than filling the entity's
		/// own fields.
		/// </summary>
		public UID02149AE Search(XEventArgs objEventArgs, UID02149AE _Entity)
		{
			if (!_DocsPermission.AccessRight("UID02149A", base.ZZLOGON_ID, "ACCESS"))
			{
				_Entity.Exceptions.Add(new LogisticException("UID02149A", "NotAccessRight", ""));
				return _Entity;
			}
			string _Table1 = "QID02149A";
			
			ZZSQLStatement objSQLStatement = new ZZSQLStatement();
			objSQLStatement.Trans = base.Trans;
			objSQLStatement.UID_CODE = "UID02149A";
			objSQLStatement.ZZLiveBlock = base.ZZLiveBlock;
			// Both the statement and the reader are limited to Top+1 rows, one more than the event
			// asks for.
			objSQLStatement.Restrict = objEventArgs.Top+1;
			objSQLStatement.Process(_Table1);
			
			ZZQLite objZZQLite = objSQLStatement.oZZQLite;
			// Three optional filter pairs, T1/V1 to T3/V3, are taken from the event data, each as
			// a field and its value.
			objZZQLite.AddXWhereClause("", objEventArgs.Data["T1"], objEventArgs.Data["V1"]);
			objZZQLite.AddXWhereClause("", objEventArgs.Data["T2"], objEventArgs.Data["V2"]);
			objZZQLite.AddXWhereClause("", objEventArgs.Data["T3"], objEventArgs.Data["V3"]);
			objZZQLite.Make();

			QueryRows _QueryRows = new QueryRows(base.Trans);
			_QueryRows.CommandText = objZZQLite.SQLStatement;
			_QueryRows.Top = objEventArgs.Top+1;
			_QueryRows.Open();

			Wxf oWxf = new Wxf();
			oWxf.XDeclareStart();
			// Grid columns are declared in AttributeMappings order, and the loop below reads
			// reader column j for mapping j, so that order must match the query's select list.
			foreach (AttributeMapping objAttributeMapping in objZZQLite.AttributeMappings)
			{
				oWxf.XDeclare(objAttributeMapping);
			}
			oWxf.XDeclareFinal();
			ZZCOLUMN objZZCOLUMN = new ZZCOLUMN();
			objZZCOLUMN.Trans = Trans;
			string _PK_DATA = "";
			int j;
			object objData;
			while (!_QueryRows.EOF)
			{
				_PK_DATA = "";
				oWxf.AddNew();
				j=0;
				foreach (AttributeMapping objAttributeMapping in objZZQLite.AttributeMappings)
				{
					objData = _QueryRows[j];
					oWxf[objAttributeMapping.Name] = objData;
					// Loads column metadata for each mapped column on every row, so PK_COLUMN_BIT
					// reflects the current column.
					objZZCOLUMN.getDefault(objAttributeMapping.TableName, objAttributeMapping.ColumnName);
					if (objZZCOLUMN.PK_COLUMN_BIT)
					{
						if (_PK_DATA != "") _PK_DATA += "|";
						// Each key column adds its encoded "name=value", joined by "|"; with key
						// columns A=1 and B=x the result is Base64("A=1")+"|"+Base64("B=x").
						_PK_DATA += ZZGeneral.Base64Encoder(objAttributeMapping.ColumnName+"="+objData);
					}
					j++;
				}
				oWxf.PK_DATA = _PK_DATA;
				oWxf.Update();
				_QueryRows.MoveNext();
			}
			_QueryRows.Close();
			_Entity.Wxf = oWxf;
			return _Entity;
		}

		/// <summary>
		/// Loads one SALTERM record into the entity, chosen by the UDEF_CODE navigation action;
		/// only the first row of the result is used.
		/// </summary>
		public UID02149AE Retrieves(XEventArgs objEventArgs, UID02149AE _Entity)
		{
			if (!_DocsPermission.AccessRight("UID02149A", base.ZZLOGON_ID, "ACCESS"))
			{
				_Entity.Exceptions.Add(new LogisticException("UID02149A", "NotAccessRight", ""));
				return _Entity;
			}
			List<UID02149AE> _Entitys = new List<UID02149AE>();
			CriteriaRetrieve _CriteriaRetrieve = new CriteriaRetrieve(typeof(SALTERMEntity));
			_CriteriaRetrieve.Top = objEventArgs.Top;
			
			objCondition = _CriteriaRetrieve.NewCondition();
			
			// Reads the ZZOrderByAsc setting, with "YES" passed as the default; true means
			// ascending SALES_TERM.
			bool sortOrder =  _Setting.getBoolean("ZZOrderByAsc", "YES");
			switch (objEventArgs.UDEF_CODE)
			{
				case "FIRST":
					_CriteriaRetrieve.OrderBy("SALES_TERM", sortOrder);
					break;
				// LAST reverses the order so that the first row returned is the last record.
				case "LAST":
					_CriteriaRetrieve.OrderBy("SALES_TERM", !sortOrder);
					break;

				case "NEXT":
					// An empty P_DATA makes NEXT start from the current key; when set, P_DATA is
					// used instead. Ascending with current key "B": keys above "B" in ascending
					// order, so the first row is the next key, such as "C".
					if (_Entity.P_DATA == "")
					{
						if (sortOrder) objCondition.GreaterThan("SALES_TERM", _Entity.SALES_TERM);
							else objCondition.LessThan("SALES_TERM", _Entity.SALES_TERM);
					} else
					{
						if (sortOrder) objCondition.GreaterThan("SALES_TERM", _Entity.P_DATA);
							else objCondition.LessThan("SALES_TERM", _Entity.P_DATA);
					}
					_CriteriaRetrieve.OrderBy("SALES_TERM", sortOrder);
					break;
				// Ascending with current key "B": keys below "B" in descending order, so the first
				// row is the nearest lower key, such as "A".
				case "PREV":
					if (sortOrder) objCondition.LessThan("SALES_TERM", _Entity.SALES_TERM);
						else objCondition.GreaterThan("SALES_TERM", _Entity.SALES_TERM);
					_CriteriaRetrieve.OrderBy("SALES_TERM", !sortOrder);
					break;
				case "CANCEL":
					_CriteriaRetrieve.OrderBy("SALES_TERM", sortOrder);
					break;
				case "LOOKUP":
					ZZTrace.Debug(ZFILE_NAME, "...LOOKUP_COLUMN_NAME...["+objEventArgs.Data["LOOKUP_COLUMN_NAME"]);
					ZZTrace.Debug(ZFILE_NAME, "...LOOKUP_DATA...["+objEventArgs.Data["LOOKUP_DATA"]);

					string _MULTI_NAME = objEventArgs.Data["LOOKUP_COLUMN_NAME"];
					string _MULTI_DATA = objEventArgs.Data["LOOKUP_DATA"];
					// The added ";" always leaves an empty last token: "A;B" becomes "A;B;", which
					// splits into "A", "B" and "", and each token is passed to Expression with the
					// same LOOKUP_DATA.
					_MULTI_NAME += ";";
					
					string[] _MULTI_TOKEN;
					_MULTI_TOKEN = _MULTI_NAME.Split(';');

					for (int i = 0; i < _MULTI_TOKEN.Length; i++)
					{
						string _MULTI_COLUMN = _MULTI_TOKEN[i];
						// When the event data has more than one entry, each column gets its own
						// sub-condition from NewCondition; otherwise the expression goes directly
						// on the main condition.
						if (objEventArgs.Data.Count>1)
						{
							Condition objColumnCondition = objCondition.NewCondition();
							objColumnCondition.Expression(_MULTI_COLUMN, _MULTI_DATA);
						} else
						{
							objCondition.Expression(_MULTI_COLUMN, _MULTI_DATA);
						}
					}
					_CriteriaRetrieve.OrderBy("SALES_TERM", sortOrder);
					break;
				case "ACTIVETAB":
					if (_Entity.SALES_TERM != "") objCondition.Equals("SALES_TERM", _Entity.SALES_TERM);
					_CriteriaRetrieve.OrderBy("SALES_TERM", sortOrder);
					break;
				default:
					// ACTIVETAB and any unlisted action match the key exactly when it is
					// non-empty; with an empty key there is no filter, so the first record in sort
					// order is loaded.
					if (_Entity.SALES_TERM != "") objCondition.Equals("SALES_TERM", _Entity.SALES_TERM);
					_CriteriaRetrieve.OrderBy("SALES_TERM", sortOrder);
					break;
			}
			
			// Adds the data-permission restrictions computed in Initialize before the query runs.
			_DataPermission.AccessCondition(objCondition);
			List<SALTERMEntity> _SALTERMEntitys = base.Trans.RetrieveEntitys<SALTERMEntity>(_CriteriaRetrieve);
			
			ZZTrace.Debug(ZFILE_NAME, "...123456...["+_SALTERMEntitys.Count);
			
			// An empty result gives DataEOF for NEXT, DataBOF for PREV and DataBlank for FIRST or
			// LAST, each returning at once; LOOKUP and ACTIVETAB return the entity unchanged.
			if (_SALTERMEntitys.Count == 0 && objEventArgs.UDEF_CODE == "NEXT")
			{
				_Entity.Exceptions.Add(new LogisticException("SALES_TERM", "DataEOF", "DataEOF"));
				return _Entity;
			} else
			if (_SALTERMEntitys.Count == 0 && objEventArgs.UDEF_CODE == "PREV")
			{
				_Entity.Exceptions.Add(new LogisticException("SALES_TERM", "DataBOF", "DataBOF"));
				return _Entity;
			} else
			if (_SALTERMEntitys.Count == 0 && (objEventArgs.UDEF_CODE == "FIRST" || objEventArgs.UDEF_CODE == "LAST"))
			{  
				_Entity.Exceptions.Add(new LogisticException("SALES_TERM", "DataBlank", "DataBlank"));
				return _Entity;
			} else
			if (_SALTERMEntitys.Count == 0 && objEventArgs.UDEF_CODE == "LOOKUP")
			{  
			} else
			if (_SALTERMEntitys.Count == 0 && objEventArgs.UDEF_CODE == "ACTIVETAB")
			{  
			} else
			if (_SALTERMEntitys.Count == 0)
			{  
				// CANCEL with no rows still marks the entity Verified; other actions with no rows
				// leave the status alone.
				if (objEventArgs.UDEF_CODE == "CANCEL") _Entity.DATA_STATUS_CODE = "Verified";
			} else
			{
				SALTERMEntity _SALTERMEntity = _SALTERMEntitys[0];
				// Turns on ZZTrace.IXLELIN_DEBUG_LOG whenever a record is found.
				ZZTrace.IXLELIN_DEBUG_LOG = true;
				_Entity.SALES_TERM = _SALTERMEntity.SALES_TERM;
				_Entity.TERM_NAME01 = _SALTERMEntity.TERM_NAME01;
				_Entity.UZADD_DATE = _Convert.ToDateTimeString(_SALTERMEntity.ZADD_DATE);
				_Entity.UZADD_USER = _SALTERMEntity.ZADD_USER;
				_Entity.UZCHG_DATE = _Convert.ToDateTimeString(_SALTERMEntity.ZCHG_DATE);
				_Entity.UZCHG_USER = _SALTERMEntity.ZCHG_USER;
				_Entity.USECURITY_CODE1 = _SALTERMEntity.ZSECURITY_CODE1;
				_Entity.USECURITY_CODE2 = _SALTERMEntity.ZSECURITY_CODE2;
				_Entity.USECURITY_CODE3 = _SALTERMEntity.ZSECURITY_CODE3;
				_Entity.USECURITY_CODE4 = _SALTERMEntity.ZSECURITY_CODE4;
				_Entity.USECURITY_CODE5 = _SALTERMEntity.ZSECURITY_CODE5;
				_Entity.USECURITY_CODE6 = _SALTERMEntity.ZSECURITY_CODE6;

				_Entity.DATA_STATUS_CODE = "Verified";
			}
			return _Entity;
		}

		/// <summary>
		/// Creates a new SALTERM record after the right check, Verify and a duplicate-key check
		/// pass.
		/// </summary>
		public UID02149AE AddNew(UID02149AE _Entity)
		{
			if (!_DocsPermission.AccessRight("UID02149A", base.ZZLOGON_ID, "ADDNEW"))
			{
				_Entity.Exceptions.Add(new LogisticException("UID02149A", "NotAddnewRight", ""));
				return _Entity;
			}
			_Entity.ATVT_CODE = "ADDNEW";
			// Verify trims the key first, so the existence check and the saved record use the
			// trimmed value.
			_Entity = Verify(_Entity);
			if (_Entity.Exceptions.Count > 0)
			{
				return _Entity;
			}
			SALTERMEntity _SALTERMEntity = new SALTERMEntity();
			ZZHDKeyLib objZZHDKeyLib = new ZZHDKeyLib();
			objZZHDKeyLib.Trans = base.Trans;

			_SALTERMEntity.SALES_TERM = _Entity.SALES_TERM;
			// Loads by the key set on the new object; Verified being true means a record with this
			// key exists, so DataExist is reported with the key.
			base.Trans.RetrieveEntity(_SALTERMEntity);
			if (_SALTERMEntity.Verified)
			{
				_Entity.Exceptions.Add(new LogisticException("SALES_TERM", "DataExist", _Entity.SALES_TERM));
				return _Entity;
			}
			_SALTERMEntity.ZADD_DATE = System.DateTime.Now;
			_SALTERMEntity.ZADD_USER = base.ZZLOGON_ID;
			// Recomputes the data rights so that ACCESS_AUTH holds this logon's security codes,
			// which are stamped onto the new record.
			_DataPermission.TABLE_NAME = "SALTERM";
			_DataPermission.DataAccessRight();
			_SALTERMEntity.ZSECURITY_CODE1 = _DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE1");
			_SALTERMEntity.ZSECURITY_CODE2 = _DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE2");
			_SALTERMEntity.ZSECURITY_CODE3 = _DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE3");
			_SALTERMEntity.ZSECURITY_CODE4 = _DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE4");
			_SALTERMEntity.ZSECURITY_CODE5 = _DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE5");
			_SALTERMEntity.ZSECURITY_CODE6 = _DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE6");
			_SALTERMEntity.ZSECURITY_RIGHT = _DataPermission.ACCESS_AUTH.getInteger("SECURITY_RIGHT");

			_Entity.UZADD_DATE = _Convert.ToDateTimeString(_SALTERMEntity.ZADD_DATE);
			_Entity.UZADD_USER = _SALTERMEntity.ZADD_USER;
			// ZCHG_DATE and ZCHG_USER are not set on a new record, so these copy whatever the new
			// entity object holds.
			_Entity.UZCHG_DATE = _Convert.ToDateTimeString(_SALTERMEntity.ZCHG_DATE);
			_Entity.UZCHG_USER = _SALTERMEntity.ZCHG_USER;
			_Entity.USECURITY_CODE1 = _SALTERMEntity.ZSECURITY_CODE1;
			_Entity.USECURITY_CODE2 = _SALTERMEntity.ZSECURITY_CODE2;
			_Entity.USECURITY_CODE3 = _SALTERMEntity.ZSECURITY_CODE3;
			_Entity.USECURITY_CODE4 = _SALTERMEntity.ZSECURITY_CODE4;
			_Entity.USECURITY_CODE5 = _SALTERMEntity.ZSECURITY_CODE5;
			_Entity.USECURITY_CODE6 = _SALTERMEntity.ZSECURITY_CODE6;
			
			_SALTERMEntity.SALES_TERM = _Entity.SALES_TERM;
			_SALTERMEntity.TERM_NAME01 = _Entity.TERM_NAME01;
			
			// The record is saved only after the audit and security fields are set; the status
			// becomes Verified once SaveChanges returns.
			base.Trans.SaveChanges(_SALTERMEntity);
			_Entity.DATA_STATUS_CODE = "Verified";
			return _Entity;
		}
		public UID02149AE Update(UID02149AE _Entity)
		{
			if (!_DocsPermission.AccessRight("UID02149A", base.ZZLOGON_ID, "UPDATE"))
			{
				_Entity.Exceptions.Add(new LogisticException("UID02149A", "NotUpdateRight", ""));
				return _Entity;
			}
			_Entity.ATVT_CODE = "UPDATE";

			// A blank key is flagged here, and Verify then checks the same field, so the error can
			// be reported twice; a key of only spaces passes here but is trimmed by Verify.
			if (_Entity.SALES_TERM == "")
			{
				_Entity.Exceptions.Add(new LogisticException("SALES_TERM", "DataMiss", ""));
			}
			_Entity = Verify(_Entity);
			if (_Entity.Exceptions.Count > 0)
			{
				return _Entity;
			}

			objRetrieveEntity = new CriteriaRetrieve(typeof(SALTERMEntity));
			objCondition = objRetrieveEntity.NewCondition();
			objCondition.Equals("SALES_TERM", _Entity.SALES_TERM);
			// The update permission's restrictions are added to the key match; a record they
			// exclude is not found and gives DataNotFd.
			_DataPermission.UpdateCondition(objCondition);

			EntityObject _EntityObject = base.Trans.RetrieveEntity(objRetrieveEntity);
			if (_EntityObject != null)
			{
				SALTERMEntity _SALTERMEntity = (SALTERMEntity) _EntityObject;
				// A null result and an unverified record both give DataNotFd.
				if (_SALTERMEntity.Verified)
				{
					_SALTERMEntity.ZCHG_DATE = System.DateTime.Now;
					_SALTERMEntity.ZCHG_USER = base.ZZLOGON_ID;
					
					// The key is reassigned with the value that matched it, so only TERM_NAME01
					// and the change audit fields actually change.
					_SALTERMEntity.SALES_TERM = _Entity.SALES_TERM;
					_SALTERMEntity.TERM_NAME01 = _Entity.TERM_NAME01;
					
					base.Trans.SaveChanges(_SALTERMEntity);
					
					_Entity.UZADD_DATE = _Convert.ToDateTimeString(_SALTERMEntity.ZADD_DATE);
					_Entity.UZADD_USER = _SALTERMEntity.ZADD_USER;
					_Entity.UZCHG_DATE = _Convert.ToDateTimeString(_SALTERMEntity.ZCHG_DATE);
					_Entity.UZCHG_USER = _SALTERMEntity.ZCHG_USER;
					_Entity.USECURITY_CODE1 = _SALTERMEntity.ZSECURITY_CODE1;
					_Entity.USECURITY_CODE2 = _SALTERMEntity.ZSECURITY_CODE2;
					_Entity.USECURITY_CODE3 = _SALTERMEntity.ZSECURITY_CODE3;
					_Entity.USECURITY_CODE4 = _SALTERMEntity.ZSECURITY_CODE4;
					_Entity.USECURITY_CODE5 = _SALTERMEntity.ZSECURITY_CODE5;
					_Entity.USECURITY_CODE6 = _SALTERMEntity.ZSECURITY_CODE6;
				
					_Entity.DATA_STATUS_CODE = "Verified";
				} else
				{
					_Entity.Exceptions.Add(new LogisticException("SALES_TERM", "DataNotFd", ""));			
				}
			} else
			{
				_Entity.Exceptions.Add(new LogisticException("SALES_TERM", "DataNotFd", ""));			
			}
			return _Entity;
		}

		/// <summary>
		/// Unlike Update, a blank key returns at once and Verify is not run; on success no status
		/// is set on the entity.
		/// </summary>
		public UID02149AE Delete(UID02149AE _Entity) 
		{
			if (!_DocsPermission.AccessRight("UID02149A", base.ZZLOGON_ID, "DELETE"))
			{
				_Entity.Exceptions.Add(new LogisticException("UID02149A", "NotDeleteRight", ""));
				return _Entity;
			}
			_Entity.ATVT_CODE = "DELETE";

			if (_Entity.SALES_TERM == "")
			{
				_Entity.Exceptions.Add(new LogisticException("SALES_TERM", "DataMiss", ""));
				return _Entity;
			}

			objRetrieveEntity = new CriteriaRetrieve(typeof(SALTERMEntity));
			objCondition = objRetrieveEntity.NewCondition();
			objCondition.Equals("SALES_TERM", _Entity.SALES_TERM);
			// The delete permission's restrictions are added to the key match, so a record outside
			// them is reported as DataNotFd.
			_DataPermission.DeleteCondition(objCondition);

			EntityObject _EntityObject = base.Trans.RetrieveEntity(objRetrieveEntity);
			if (_EntityObject != null)
			{
				if (_EntityObject.Verified)
				{
					base.Trans.DeleteEntity(_EntityObject);
				} else
				{
					_Entity.Exceptions.Add(new LogisticException("SALES_TERM", "DataNotFd", ""));			
					return _Entity;
				}
			} else
			{
				_Entity.Exceptions.Add(new LogisticException("SALES_TERM", "DataNotFd", ""));			
			}
			return _Entity;
		}

		/// <summary>
		/// Returns the entity unchanged, and no right is checked.
		/// </summary>
		public UID02149AE UserDefine(XEventArgs objEventArgs, UID02149AE _Entity)
		{
			return _Entity;
		} 
	}
}
