/*
 * Reads and writes rows of the Products table through two routes: an Entity Framework context
 * (NorthwindContext and its Productss set) for key lookups, dynamic LINQ string queries, lambda
 * queries, paging and saves, and hand-built SQL text passed to DBUtil for raw list, table and page
 * reads. Each context method creates its own context in a using block, so returned entities are no
 * longer tracked after the call. Write methods catch SaveChanges exceptions and return false,
 * leaving a message in strLastErr for GetLastError to read. Save sends a single object to Insert
 * or Update by its key, and a list by each item's _state value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.Collections;
using Northwind.Model; 
using System.Linq.Dynamic.Core;
using Northwind.DAL.Common; 
using System.Reflection;
using System.Data.Entity;
 
 
namespace Northwind.DAL
{	
	/// <summary>
	/// ProductsDAL
	/// </summary>
    public class ProductsDAL : Northwind.IDAL.IProducts
    {
		#region private variable
		private const string TableName = "Products";
        private const string TableFields = "ProductID,ProductName,SupplierID,CategoryID,QuantityPerUnit,UnitPrice,UnitsInStock,UnitsOnOrder,ReorderLevel,Discontinued";
		
		
		/// <summary>
		/// Holds the message from the most recent failure on this instance. Nothing resets it on
		/// success, so read it only right after a call returns false or null.
		/// </summary>
		private string strLastErr = "";
		#endregion
        public ProductsDAL() { } 
 
       
        public string GetLastError()
        {
            return strLastErr;
        }
        /// <summary>
        /// GetBaseException returns the innermost exception, such as a database error wrapped by an
        /// update exception, so the stored and logged text names the real cause. Callers in this
        /// class pass only the exception, so the method and company fields are logged empty.
        /// </summary>
        private void SetLastError(System.Exception ex, string methodName = "", string companyCode = "")
        {
            System.Exception baseEx = ex.GetBaseException();
            strLastErr = baseEx == null ? ex.Message : baseEx.Message; 
            Common.LogHelper.CreateLog(strLastErr, this.ToString(), methodName, companyCode);
        }

        /// <summary>
        /// Find looks up the primary key; with a fresh context this always goes to the database.
        /// When no row exists it returns null and stores a not-found message.
        /// </summary>
        public Northwind.Model.Products GetOne(int ProductID, string state = "all")
        {
            using (NorthwindContext dbContext = new NorthwindContext())
             {
                 Northwind.Model.Products model = null;
                model = dbContext.Productss.Find(ProductID);
                 if (model == null)
                 {
                    strLastErr = string.Format("没有找到ProductID={0}记录", ProductID);
                }

				return model;
			  }
		}

		#region GetList
		/// <summary>
		/// 获得对象列表
		/// </summary>
		/// <returns></returns>
		public IList<Northwind.Model.Products> GetList(string conditionLinq)
		{
            // The condition is a System.Linq.Dynamic.Core string such as "UnitPrice > 10 &&
            // Discontinued == false"; null or empty returns every row. ToList runs inside the
            // using, before the context is disposed.
            using (NorthwindContext dbContext = new NorthwindContext())
             {
			if (!string.IsNullOrEmpty(conditionLinq))
			{
				return dbContext.Productss.Where(conditionLinq).ToList();
			}
			else
			{
				return dbContext.Productss.ToList();
			}
			}
		}
		/// <summary>
		/// Applies filter, then order, then Take, then projects with the selector string, and
		/// copies each projected object onto a new Products by property name. A top of 0 or less
		/// means no limit; fields absent from the selector keep their defaults.
		/// </summary>
		public IList<Northwind.Model.Products> GetList(int top, string selector, string conditionLinq, string order)
		{
            using (NorthwindContext dbContext = new NorthwindContext())
             {
			var q = string.IsNullOrEmpty(conditionLinq) ? dbContext.Productss : dbContext.Productss.Where(conditionLinq);
			if (!string.IsNullOrEmpty(order))
				q = q.OrderBy(order);
			if (top > 0)
				q = q.Take(top);

			// The projection is lazy and runs in the foreach below, still inside the using block.
			var data = q.Select(selector);

			IList<Northwind.Model.Products> results = new List<Northwind.Model.Products>();
            PropertyInfo[] props = new PropertyInfo[1];
			int fieldCount = 0;
			foreach (var o in data)
			{				
				Northwind.Model.Products om = new Northwind.Model.Products();
				// The property list is read from the first row only, since every row of one
				// dynamic projection has the same type. Example: selector "new (ProductID,
				// ProductName)" gives two properties, so fieldCount is 2.
				if (fieldCount == 0)
				{
					props = o.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance);
					fieldCount = props.Length;
				} 
		 
				for (int idx = 0; idx < fieldCount; idx++)
				{ 					
					// Projected names with no public Products property of the same name are
					// skipped, e.g. an alias "ProductName as Name". A matching property must
					// accept the projected value's type, or SetValue throws.
					PropertyInfo prop = om.GetType().GetProperty(props[idx].Name, BindingFlags.Public | BindingFlags.Instance);
					if (prop != null)
						prop.SetValue(om, props[idx].GetValue(o, null), null);				
				}
				results.Add(om);
			}
			return results;
			 }
		}
		/// <summary>
		/// EF translates the lambda to SQL; ToList materialises the rows before the context closes.
		/// </summary>
		public IList<Northwind.Model.Products> GetList(Expression<Func<Northwind.Model.Products, bool>> whereLambda)
		{                                                             
            using (NorthwindContext dbContext = new NorthwindContext())
            { 
    			return dbContext.Productss.Where(whereLambda).ToList();
            }
		}
		/// <summary>
		/// A top below 1 becomes 1, so top 0 returns one row, not all as in the string overload.
		/// isAsc defaults to false, so e.g. top 5 with p =&gt; p.UnitPrice returns the five
		/// highest-priced matches.
		/// </summary>
		public IList<Northwind.Model.Products> GetList<S>(int top, Expression<Func<Northwind.Model.Products, bool>> whereLambda,Expression<Func<Northwind.Model.Products, S>> orderLambda,bool isAsc = false)
		{
            using (NorthwindContext dbContext = new NorthwindContext())
            { 
    			if (top < 1) top = 1;
    			if (isAsc)
    			{
    				return dbContext.Productss.Where(whereLambda).OrderBy(orderLambda).Take(top).ToList();
    			}
    			else
    			{
    				return dbContext.Productss.Where(whereLambda).OrderByDescending(orderLambda).Take(top).ToList();
    			}
            }
		}
		/// <summary>
		/// 获得对象列表
		/// </summary>
		/// <returns></returns>
		public IList<Northwind.Model.Products> GetListUseSQL(string conditionSQL, string orderSQL=null, int top=0)
		{
			StringBuilder strSql = new StringBuilder();
			strSql.Append("SELECT ");
				if (top > 0)
				strSql.AppendFormat(" TOP {0} ", top);
			strSql.Append(" [me].[ProductID]");
			strSql.Append(",[me].[ProductName]");
			strSql.Append(",[me].[SupplierID]");
			strSql.Append(",[me].[CategoryID]");
			strSql.Append(",[me].[QuantityPerUnit]");
			strSql.Append(",[me].[UnitPrice]");
			strSql.Append(",[me].[UnitsInStock]");
			strSql.Append(",[me].[UnitsOnOrder]");
			strSql.Append(",[me].[ReorderLevel]");
			strSql.Append(",[me].[Discontinued]");
			strSql.Append(" FROM [Products] AS [me] ");

			if (!string.IsNullOrEmpty(conditionSQL)) 
				strSql.AppendFormat(" WHERE {0}", conditionSQL);
			
			if (!string.IsNullOrEmpty(orderSQL))
				strSql.AppendFormat(" ORDER BY {0}", orderSQL);
			string sql = strSql.ToString();
			var data = DBUtil.GetDataTable(sql, null);
			IList<Northwind.Model.Products> results = new List<Northwind.Model.Products>();
			
			// A null table or zero rows yields an empty list, never null.
			if (data != null && data.Rows.Count>0)
			{				
				var fieldCount = data.Columns.Count;
				for (int i =0; i< data.Rows.Count;i++)
				{
					Northwind.Model.Products model = new Northwind.Model.Products();
                    for (int j = 0; j < fieldCount; j++)
                    {
					// Columns map to properties by exact, case-sensitive name. DBNull cells are
					// skipped, leaving the property at its default. A non-null cell's type must be
					// assignable to the property.
					PropertyInfo propInfo = model.GetType().GetProperty(data.Columns[j].ColumnName, BindingFlags.Public | BindingFlags.Instance);
					if (propInfo != null)
					{
					  if (data.Rows[i][j] != DBNull.Value)
						propInfo.SetValue(model, data.Rows[i][j], null);
					   }
					}

					results.Add(model);
				}
			} 			
			return results;
		}
		/// <summary>
		/// Returns the raw DataTable with no alias. Example: top 3, selector "ProductName",
		/// condition "UnitPrice &gt; 20", order "UnitPrice" gives "SELECT  TOP 3 ProductName FROM
		/// Products WHERE UnitPrice &gt; 20 ORDER BY UnitPrice". An empty selector or "*" selects
		/// all columns.
		/// </summary>
		public DataTable GetTableUseSQL(int top, string selector, string conditionSQL, string orderSQL)
		{
    		StringBuilder strSql = new StringBuilder("SELECT ");
			if (top > 0)
				strSql.AppendFormat(" TOP {0} ", top);
			if (string.IsNullOrEmpty(selector) || selector == "*")
				strSql.Append("*");
			else
				strSql.Append(selector);

			strSql.AppendFormat(" FROM {0}", TableName);
			if (!string.IsNullOrEmpty(conditionSQL))
				strSql.AppendFormat(" WHERE {0}", conditionSQL);
			if (!string.IsNullOrEmpty(orderSQL))
				strSql.AppendFormat(" ORDER BY {0}", orderSQL);
			return DBUtil.GetDataTable(strSql.ToString(), null);
		}
		#endregion
		#region GetPage
		/// <summary>
		/// 获得分页对象列表
		/// pageIndex 从0开始
		/// </summary>
		/// <returns></returns>
		public IList<Northwind.Model.Products> GetPage(int pageSize, int pageIndex, string conditionLinq, bool isAsc, string propertyName, out int total)
		{
			using (NorthwindContext dbContext = new NorthwindContext())
			{
				total = 0;
				if (pageSize < 1) pageSize = 10;
				if (pageIndex < 0) pageIndex = 0;
				if (string.IsNullOrEmpty(propertyName)) propertyName = "ProductID";
				
				IQueryable<Northwind.Model.Products> result;
				//所有
				if (string.IsNullOrEmpty(conditionLinq))
				{
					// The sort is built as a dynamic LINQ string such as "UnitPrice DESC". It is
					// applied before Skip because LINQ to Entities requires an ordered query for
					// Skip.
					result = isAsc ? dbContext.Productss.OrderBy(propertyName + " ASC") : dbContext.Productss.OrderBy(propertyName + " DESC");
					total = result.Count();
				}
				else   //查询条件
				{
					result = isAsc ? dbContext.Productss.Where(conditionLinq).OrderBy(propertyName + " ASC") : dbContext.Productss.Where(conditionLinq).OrderBy(propertyName + " DESC");
					total = result.Count();
				}
				IList<Northwind.Model.Products> data = result.Skip(pageSize * pageIndex).Take(pageSize).ToList();
				return data;
			}
		}
		
		/// <summary>
		/// Raw-SQL paging through DBUtil. It returns a Hashtable whose "data" entry holds one
		/// Hashtable per row and whose "total" entry holds the row count. The count query runs only
		/// on the first page or when total is 0. Otherwise the caller's total is passed back as
		/// given, so callers should resend the total from the first call.
		/// </summary>
		public Hashtable GetPages(int pageSize, int pageIndex, string conditionSQL, bool isAsc, string sortField, int total,bool bStatistics=false)
		{
			StringBuilder strSql = new StringBuilder();
			strSql.Append("SELECT ");
			strSql.Append(" [me].[ProductID]");
			strSql.Append(",[me].[ProductName]");
			strSql.Append(",[me].[SupplierID]");
			strSql.Append(",[me].[CategoryID]");
			strSql.Append(",[me].[QuantityPerUnit]");
			strSql.Append(",[me].[UnitPrice]");
			strSql.Append(",[me].[UnitsInStock]");
			strSql.Append(",[me].[UnitsOnOrder]");
			strSql.Append(",[me].[ReorderLevel]");
			strSql.Append(",[me].[Discontinued]");
			strSql.Append(" FROM [Products] AS [me] ");
			string strSqlSelect = strSql.ToString();

			string strSqlCount = "Select Count(*) FROM [Products] AS [me] ";

			if (!string.IsNullOrEmpty(conditionSQL))
			{
				strSqlSelect += " WHERE " + conditionSQL;
				strSqlCount += " WHERE " + conditionSQL;
			}

			string strOrder = "";
			if (!string.IsNullOrEmpty(sortField))
			{
				strOrder = " ORDER BY " + sortField;
				// sortField is inserted as written; a descending sort appends " desc", e.g.
				// "UnitPrice" becomes " ORDER BY UnitPrice desc".
				if (!isAsc) strOrder += " desc";

			}
			var pages = new Hashtable();
			IList<Hashtable> results = new List<Hashtable>();
			if (pageIndex == 0 || total == 0)
			{
				// The out argument replaces the caller's total with the freshly counted value.
				results = DBUtil.GetPages(pageSize, pageIndex, strSqlSelect, strSqlCount, strOrder,out total);
				if (bStatistics)
				{
					var tmpData = GetStatistics(conditionSQL);
					foreach (DictionaryEntry item in tmpData)
					{
						pages[item.Key.ToString()] = item.Value;
					}
				}
			}
			else
			{
				results = DBUtil.GetPages(pageSize, pageIndex, strSqlSelect, strOrder);
			}
			
			pages["data"] = results;
			pages["total"] = total;
			return pages;
		}
		 private Hashtable  GetStatistics(string conditionSQL)
		{
			var data = new Hashtable();
			return data;
		}

		
		#endregion

		#region ORM 对象 增 删 改
        
        /// <summary>
        /// Returns true only when SaveChanges reports at least one row written. A null model
        /// returns false with a message and makes no database call.
        /// </summary>
        public bool Insert(Northwind.Model.Products model)
        {
            if (model == null)
            {
                strLastErr = "要保存的对象为null";
                return false;
            }


            NorthwindContext entityDB = new NorthwindContext();
            using (entityDB)
            {
                entityDB.Productss.Add(model);
                try
                {
		                   return entityDB.SaveChanges() > 0;

                }
                catch (System.Data.Entity.Validation.DbEntityValidationException dbEx)
                {
                    // Only the first error of the first failing entity goes into the message;
                    // other validation errors are dropped.
                    System.Data.Entity.Validation.DbValidationError dbError = dbEx.EntityValidationErrors.First().ValidationErrors.First();
                    strLastErr = "属性" + dbError.PropertyName + "错误：" + dbError.ErrorMessage;
                    LogHelper.CreateLog(strLastErr, this.ToString(), "Insert()", "");
                    return false;
                }
                catch (System.Exception exp)
                {
                    SetLastError(exp);
                    return false;
                }
            }
        }
        /// <summary>
        /// Loads the tracked row first so that values DataValidator.UpdateDifferent places on it
        /// are what change tracking sees at SaveChanges. When no value differs, SaveChanges writes
        /// nothing and the method returns false with strLastErr unchanged.
        /// </summary>
        public bool Update(Northwind.Model.Products model)
        {
            if (model == null)
            {
                strLastErr = "要保存的对象为null";
                return false;
            }
            NorthwindContext entityDB = new  NorthwindContext();
            using (entityDB)
            {
                try
                { 
                    var _item = entityDB.Productss.Find(model.ProductID);
                    
                    //对象实体之间的相同属性赋值 可以替换为实体的方式，应注意必须先取出item[上面取出]在进行赋值 
                    var diffProperties = DataValidator.UpdateDifferent(_item, model);
			
                    return entityDB.SaveChanges() > 0;
                }
                catch (System.Data.Entity.Validation.DbEntityValidationException dbEx)
                {
                    System.Data.Entity.Validation.DbValidationError dbError = dbEx.EntityValidationErrors.First().ValidationErrors.First();
                    strLastErr = "属性" + dbError.PropertyName + "错误：" + dbError.ErrorMessage;
                    LogHelper.CreateLog(strLastErr, this.ToString(), "Update()", "");
                    return false;
                }
                catch (System.Exception exp)
                {
                    SetLastError(exp);
                    return false;
                }
            }
        }
	    /// <summary>
	    /// Attaches the caller's object without reading the row and writes only the named
	    /// properties. Example: SetKes {"UnitPrice","UnitsInStock","ProductID"} with FilterKeys
	    /// {"ProductID"} updates just UnitPrice and UnitsInStock, keyed on ProductID. Empty names
	    /// are skipped. An unknown name or a missing row raises an exception, which is caught and
	    /// returns false.
	    /// </summary>
	    public bool UpdateForm(Northwind.Model.Products model, string[] SetKes = null, string[] FilterKeys = null)
		{
			if (model == null)
			{
				strLastErr = "要保存的对象为null";
				return false;
			}
			if ((SetKes == null) ||(SetKes != null && SetKes.Length == 0))
			{
				strLastErr = "没有指订要修改的属性名称集合";
				return false;
			}

			//实体上下文一定要放到调用语句块中初始化 使用对应实体的基类
			NorthwindContext entityDB = new NorthwindContext();
			using (entityDB)
			{
				try
				{ 
					var item = entityDB.Entry(model);
					// Marking the entry Unchanged first means no column is written unless the loop
					// below flags it.
					item.State = System.Data.Entity.EntityState.Unchanged;
					for (int i = 0; i < SetKes.Length; i++)
					{
						if (string.IsNullOrEmpty(SetKes[i])) continue;
						if ((FilterKeys != null) &&(FilterKeys.Contains(SetKes[i]))) continue;
						
						item.Property(SetKes[i]).IsModified = true;
					}  
					return (entityDB.SaveChanges() > 0);
					

				}
				catch (System.Data.Entity.Validation.DbEntityValidationException dbEx)
				{
					System.Data.Entity.Validation.DbValidationError dbError = dbEx.EntityValidationErrors.First().ValidationErrors.First();
					strLastErr = "属性" + dbError.PropertyName + "错误：" + dbError.ErrorMessage;
					LogHelper.CreateLog(strLastErr, this.ToString(), "UpdateForm()", "");
					return false;
				}
				catch (System.Exception exp)
				{
					 SetLastError(exp);
					return false;
				}
			}
		}

        /// <summary>
        /// Keys holds one id or a comma-separated list, and every matched row is removed in one
        /// SaveChanges. Convert.ToInt32 runs outside the try, so a non-numeric key throws
        /// FormatException to the caller.
        /// </summary>
        public bool Delete(string Keys, string CompanyCode = null,string OpMaker = null)
        {
            if (string.IsNullOrEmpty(Keys))
            {
                strLastErr = "参数为空值";
                return false;
            }
            //实体上下文一定要放到调用语句块中初始化 使用对应实体的基类
            NorthwindContext entityDB = new NorthwindContext();
            using (entityDB)
            {
                bool blDeleted = false;
                //找到要删除的实体
                int id;
                Northwind.Model.Products model;

                if (Keys.IndexOf(",") < 0)
                {
                    id = System.Convert.ToInt32(Keys);
                    model = entityDB.Productss.Find(id);
                    if (model != null)
                    {
                        entityDB.Productss.Remove(model);
                        blDeleted = true;
                    }
                    else
                    {
                        strLastErr = string.Format("没有找到ProductID={0}记录", Keys);
                    }
                }
                else
                {
                    // RemoveEmptyEntries turns "5,,7" into "5" and "7". Ids with no row are
                    // skipped without a message, unlike the single-key path.
                    string[] tempKeys = Keys.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    for (int i = tempKeys.Length - 1; i >= 0; i--)
                    {
                        id = System.Convert.ToInt32(tempKeys[i]);
                        model = entityDB.Productss.Find(id);
                        if (model != null)
                        {
                            entityDB.Productss.Remove(model);
                            if (!blDeleted) blDeleted = true;
                        }
                    }
                }
                // When nothing matched, the method returns false without touching the database.
                if (blDeleted)
                {
                    try
                    {
		                   return entityDB.SaveChanges() > 0;

                    }

                    catch (System.Exception exp)
                    {
                        SetLastError(exp);
                        return false;
                    }
                }
                else
                    return false;
            }
        }

		/// <summary>
		/// Deletes through the main overload; files is always returned as an empty list.
		/// </summary>
		public bool Delete(string Keys,out IList<string> files,string OpMaker=null)
        {
		   files=new List<string>();
		   return Delete(Keys, null, null);
        }
	
        /// <summary>
        /// A ProductID of 0 is treated as a new row and inserted; any other key updates the
        /// existing row. A null model returns false without setting a message.
        /// </summary>
        public bool Save(Northwind.Model.Products model)
        {
			if (model == null) return false;
			if (model.ProductID == 0)
			{
				return Insert(model);
			}
			else
			{
				return Update(model);
			}            
        }
       
		
		
        /// <summary>
        /// Queues every item in one context, so a single SaveChanges writes them all or none.
        /// "added" or the string "null" inserts, "modified" attaches with every column marked
        /// changed, and "removed" attaches then deletes.
        /// </summary>
        public bool Save(IList<Northwind.Model.Products> models)
        {
            if (models == null ||models.Count ==0)
            {
                strLastErr = "要保存的对象为null或者数量为0";
                return false;
            }

            NorthwindContext entityDB = new NorthwindContext();
            using (entityDB)
            {
				int nEffect = 0;
                for (int i = models.Count - 1; i >= 0; i--)
                {
					var model = models[i];
					// A _state that is actually null, or any other value, is ignored. Example:
					// states "added", "modified" and null give nEffect 2.
					if (model._state == "null" || model._state == "added")
					{
						entityDB.Productss.Add(model);
						nEffect++;
					}
					else if (model._state == "modified")
					{
						var item = entityDB.Entry(model);
						item.State = EntityState.Modified;
						nEffect++;
					}
					else if (model._state == "removed")
					{
						entityDB.Productss.Remove(entityDB.Productss.Attach(model));
						nEffect++;
					}
                }//for
               
                try
                {
					if (nEffect > 0)
					{
		                   bool saved = entityDB.SaveChanges() > 0;
		                   // States are cleared once SaveChanges returns, even when it reported no
		                   // rows. If it throws, they are kept so the same list can be saved
		                   // again.
		                   foreach (var m in models) m._state = null; //保存成功后清空_state
		                   return saved;
					}
					else
					{
						// No item had an actionable state, so the method returns false and makes
						// no database call.
						strLastErr = "没有需要更新的数据";
						return false;
					}


                }
                catch (System.Exception exp)
                {
                    SetLastError(exp);
                    return false;
                }
            }
        }             
#endregion
 
	  
	}//end ProductsDAL
}//end namespace
