/*
 * Reads and writes order line rows in the "Order Details" table in two ways: through a short-lived
 * NorthwindContext with lambda or Dynamic LINQ string filters, and through raw T-SQL text run by
 * DBUtil. Each public method opens and disposes its own context, so returned entities are
 * detached, and the save methods must reattach or reload them. Failures come back as false or
 * null, and the message is left in strLastErr for GetLastError. The save methods feed into one
 * another: Save(model) picks Insert or Update, and Save(models) queues a batch of changes from
 * each item's _state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Linq.Dynamic.Core;
using Northwind.Model;
using Northwind.IDAL;
using Northwind.DAL.Common;

namespace Northwind.DAL
{
	/// <summary>
	/// OrderDetails表的数据访问层，主要用于操作数据库
	/// </summary>
	public class OrderDetailsDAL : IOrderDetails
	{
		public OrderDetailsDAL(){}

		#region 自定义变量、属性、方法

		/// <summary>
		/// The name contains a space, so the SQL built from it must wrap it in square brackets.
		/// </summary>
		private const string TableName = "Order Details";
		/// <summary>
		/// 数据表的实体字段，用于一般的查询 SELECT * 中的 *
		/// </summary>
		private const string TableFields = "OrderID,ProductID,UnitPrice,Quantity,Discount";
		/// <summary>
		/// 实体类最近错误信息
		/// 适用于：变更、读取数据库操作后的错误信息。
		/// </summary>
		private string strLastErr = "";

		/// <summary>
		/// 获取最近错误信息
		/// 变更类函数返回有错误信息，可以调用此方法获取
		/// </summary>
		/// <returns></returns>
		public string GetLastError()
		{
			return strLastErr;
		}

		/// <summary>
		/// 获取系统统一异常处理，处理数据修改时的异常，如果是开发调试模式，可以抛出展开异常类
		/// </summary>
		/// <param name="ex"></param>
		/// <param name="methodName"></param>
		/// <param name="companyCode"></param>
		private void SetLastError(Exception ex, string methodName = "", string companyCode = "")
		{
			// GetBaseException walks to the innermost exception, so a wrapped database error
			// reports the underlying server message rather than the outer wrapper text.
			Exception ie = ex.GetBaseException();
			strLastErr = ie != null ? ie.Message : ex.Message;

			//异常日志
			LogHelper.CreateLog(strLastErr, this.ToString(), methodName, companyCode, "oa");
		}
		#endregion

		#region 获取一个对象
		/// <summary>
		/// 从数据库中获取一个OrderDetails表的实体对象，根据OrderID
		/// </summary>
		/// <param name="OrderID">int</param>
		/// <returns>Northwind.Model.OrderDetails的实体，不存在时返回null</returns>
		public Northwind.Model.OrderDetails GetOne(int OrderID, string state = "all")
		{
            using (NorthwindContext db = new NorthwindContext())
			{
                Northwind.Model.OrderDetails item = null;
                // Matches on OrderID alone, although rows are keyed by OrderID and ProductID (see
                // Find in Update), so an order with several products returns just the first row
                // found.
                item = db.OrderDetailss.FirstOrDefault(d => d.OrderID == OrderID);
				if (item == null)
				{
					// The message is stored but the method still returns null, so callers check
					// the result and then read GetLastError.
					strLastErr = string.Format("没有找到OrderID={0}记录", OrderID);
				}
				return item;
			}
		}
		#endregion

		#region 读取列表数据
        #region 读取多个实体对象
		/// <summary>
		/// 根据条件获取 OrderDetails实体对象的列表（泛型）
		/// </summary>
		/// <param name="conditionLinq">条件</param>
		/// <returns>IList<Northwind.Model.OrderDetails>,OrderDetails类型的列表，如果没有，返回空列表</returns>
		public IList<Northwind.Model.OrderDetails> GetList(string conditionLinq)
		{
			using (NorthwindContext db = new NorthwindContext())
			{
				if (!string.IsNullOrEmpty(conditionLinq))
				{
					// conditionLinq is a Dynamic LINQ predicate string over entity properties, for
					// example "Quantity > 10 and Discount > 0".
					return db.OrderDetailss.Where(conditionLinq).ToList();
				}
				else
				{
					return db.OrderDetailss .ToList();
				}
			}
		}

        /// <summary>
		/// 根据条件获取 OrderDetails实体对象的列表（泛型）
		/// </summary>
		/// <param name="top">获取记录数量</param>
		/// <param name="selector">Select调用字符串</param>
		/// <param name="conditionLinq">Where的条件（Linq的字符串）</param>
		/// <param name="order">排序的字段名称</param>
		/// <returns>IList<Northwind.Model.OrderDetails>,实体类的列表，找不到返回空列表</returns>
		public IList<Northwind.Model.OrderDetails> GetList(int top, string selector, string conditionLinq, string order)
		{
            using (NorthwindContext db = new NorthwindContext())
			{
				// Each step below only composes the query, and nothing runs until the foreach
				// enumerates it inside the using block.
				var source = string.IsNullOrEmpty(conditionLinq) ? db.OrderDetailss : db.OrderDetailss.Where(conditionLinq);
				if (!string.IsNullOrEmpty(order))
				{
					// order is a Dynamic LINQ ordering string such as "UnitPrice desc, ProductID".
					source = source.OrderBy(order);
				}
				// A top of zero or less means no row limit here, unlike the lambda overload below,
				// which raises it to 1.
				if (top > 0)
				{
					source = source.Take(top);
				}
				// selector is a Dynamic LINQ projection such as "new(OrderID, Quantity)", which
				// yields objects of a generated type rather than OrderDetails.
				var list = source.Select(selector);

				IList<Northwind.Model.OrderDetails> models = new List<Northwind.Model.OrderDetails>();
				// A one-slot array to start with, replaced by the projected type's real property
				// list when the first row arrives.
				var attrs = new System.Reflection.PropertyInfo[1];

				int i = 0;
				foreach (var item in list)
				{
					var model = new Northwind.Model.OrderDetails();
					// The property list is read only once, from the first row, and i then holds
					// its length, so every later row reuses the same list.
					if (i == 0)
					{
						attrs = item.GetType().GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
						i = attrs.Length;
					}
					for (int j = 0; j < i; j++)
					{
						// Values are copied by matching property names. With "new(OrderID,
						// Quantity)", UnitPrice, ProductID and Discount keep their default values
						// in each model, and projected names with no matching entity property are
						// skipped.
						var np = model.GetType().GetProperty(attrs[j].Name, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
						if (np != null)
						{
							np.SetValue(model, attrs[j].GetValue(item, null), null);
						}
					}
					models.Add(model);
				}

				return models;
			}
		}

        /// <summary>
		/// 根据条件获取 OrderDetails实体对象的列表（泛型）
		/// </summary>
		/// <param name="whereLambda">linq的Lambda过滤条件</param>
		/// <returns>IList<Northwind.Model.OrderDetails>,实体类的列表，找不到返回空列表</returns>
		public IList<Northwind.Model.OrderDetails> GetList(System.Linq.Expressions.Expression<Func<Northwind.Model.OrderDetails, bool>> whereLambda)
		{
            using (NorthwindContext db = new NorthwindContext())
			{
				return db.OrderDetailss.Where(whereLambda).ToList();
			}
		}

        /// <summary>
		/// 根据条件获取OrderDetails实体对象的列表（泛型）
		/// </summary>
		/// <typeparam name="S">排序的字段类型</typeparam>
		/// <param name="top">获取记录数量</param>
		/// <param name="whereLambda">linq的Lambda过滤条件</param>
		/// <param name="orderLambda">排序的Linq的Lambda表达式</param>
		/// <param name="isAsc">是否顺序</param>
		/// <returns>System.Collections.Generic.IList<Northwind.Model.OrderDetails>，OrderDetails类型的列表，如果没有，返回空列表</returns>
		public IList<Northwind.Model.OrderDetails> GetList<S>(int top, System.Linq.Expressions.Expression<Func<Northwind.Model.OrderDetails, bool>> whereLambda,
			System.Linq.Expressions.Expression<Func<Northwind.Model.OrderDetails, S>> orderLambda, bool isAsc = false)
		{
            using (NorthwindContext db = new NorthwindContext())
			{
				// Values below 1 become 1, so top = 0 returns one row rather than all rows.
				if (top < 1) top = 1;

				if (isAsc)
				{
					// The order is applied before Take, so the rows returned are the first top
					// rows in the requested order.
					return db.OrderDetailss.Where(whereLambda).OrderBy(orderLambda).Take(top).ToList();
				}
				else
				{
					return db.OrderDetailss.Where(whereLambda).OrderByDescending(orderLambda).Take(top).ToList();
				}
			}
		}

		#region 自定义SQL读取数据
		/// <summary>
		/// 根据条件获取OrderDetails实体对象的列表（泛型），用Sql操作数据库
		/// </summary>
		/// <param name="conditionSQL">查询条件，sql字段语句</param>
		/// <param name="orderSQL">排序条件，sql字段语句</param>
		/// <param name="top">获取的记录条数</param>
		/// <returns>IList<Northwind.Model.OrderDetails>，实体类的列表，如果没有，返回空列表</returns>
		public IList<Northwind.Model.OrderDetails> GetListUseSQL(string conditionSQL, string orderSQL = null, int top = 0)
		{
			// Builds T-SQL text in which conditionSQL and orderSQL are inserted verbatim, so they
			// must refer to columns through the alias [me]. For example, top = 5 with the
			// condition "[me].[Quantity] > 10" gives "SELECT  TOP 5  [me].[OrderID],… FROM [Order
			// Details] AS [me]  WHERE [me].[Quantity] > 10".
			var sb = new StringBuilder();
			sb.Append("SELECT ");
			if (top > 0)
				sb.AppendFormat(" TOP {0} ", top);

			sb.Append(" [me].[OrderID]");
			sb.Append(",[me].[ProductID]");
			sb.Append(",[me].[UnitPrice]");
			sb.Append(",[me].[Quantity]");
			sb.Append(",[me].[Discount]");
			sb.Append(" FROM [Order Details] AS [me] ");

			//动态生成Where
			if (!string.IsNullOrEmpty(conditionSQL))
			{
				sb.AppendFormat(" WHERE {0}", conditionSQL);
			}
			if (!string.IsNullOrEmpty(orderSQL))
				sb.AppendFormat(" ORDER BY {0}", orderSQL);
			var sql = sb.ToString();

			var dt = DBUtil.GetDataTable(sql);
			IList<Northwind.Model.OrderDetails> models = new List<Northwind.Model.OrderDetails>();
			// A null table or one with no rows leaves models empty, so callers get an empty list
			// and never null.
			if (dt != null && dt.Rows.Count > 0)
			{
				var attrs = new System.Reflection.PropertyInfo[1];
				var columns = dt.Columns.Count;
				for (int i = 0; i < dt.Rows.Count; i++)
				{
					var model = new Northwind.Model.OrderDetails();
					for (int j = 0; j < columns; j++)
					{
						// Each column is matched to a property with the same name, so the five
						// selected columns map onto the entity's five fields.
						var np = model.GetType().GetProperty(dt.Columns[j].ColumnName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
						if (np != null)
						{
							// Database NULLs are skipped, so the property keeps its default value
							// instead of being assigned DBNull.
							if(dt.Rows[i][j]!=DBNull.Value){
							    np.SetValue(model, dt.Rows[i][j], null);
                            }
						}
					}
					models.Add(model);
				}
			}
			return models;
		}

		/// <summary>
		/// 根据条件获取OrderDetails表的数据表（DataTable），用Sql操作数据库
		/// </summary>
		/// <param name="top">获取的记录条数</param>
		/// <param name="selector">查询条件，sql字段语句</param>
		/// <param name="conditionSQL">查询条件，sql字段语句</param>
		/// <param name="orderSQL">排序条件，sql字段语句</param>
		/// <returns>DataTable</returns>
		public System.Data.DataTable GetTableUseSQL(int top, string selector, string conditionSQL, string orderSQL)
		{
			// This query has no [me] alias, so conditionSQL and orderSQL use plain or bracketed
			// column names. The raw DataTable is returned without mapping to entities.
			var sql = new StringBuilder("SELECT ");
			if (top > 0)
				sql.AppendFormat(" TOP {0} ", top);
			// An empty selector or "*" is expanded to the explicit column list in TableFields.
			if (string.IsNullOrEmpty(selector) || selector == "*")
				sql.Append(TableFields);
			else
				sql.Append(selector);

			sql.AppendFormat(" FROM [{0}]", TableName);
			if (!string.IsNullOrEmpty(conditionSQL))
				sql.AppendFormat(" WHERE {0}", conditionSQL);
			if (!string.IsNullOrEmpty(orderSQL))
				sql.AppendFormat(" ORDER BY {0}", orderSQL);
			return DBUtil.GetDataTable(sql.ToString());
		}
		#endregion
        #endregion
		
		#region 读取分页数据
		/// <summary>
		/// 输入条件参数进行查询（分页）
		/// </summary>
		/// <param name="pageSize">每页记录数量</param>
		/// <param name="pageIndex">页索引</param>
		/// <param name="conditionLinq">Linq过滤条件</param>
		/// <param name="isAsc">排序方式：true 顺正序，false 倒序</param>
		/// <param name="propertyName">排序字段</param>
		/// <param name="total">记录总数</param>
		/// <returns></returns>
		public IList<Northwind.Model.OrderDetails> GetPage(int pageSize, int pageIndex, string conditionLinq,
				bool isAsc, string propertyName, out int total)
		{
            using (NorthwindContext db = new NorthwindContext())
			{
				// Assigned first because an out parameter must be set before any return path.
				total = 0;

				if (pageSize < 1) pageSize = 10;
				if (pageIndex < 0) pageIndex = 0;
				// Defaults for invalid paging input: pageSize 10 and page 0. With no propertyName,
				// isAsc = false builds "OrderID DESC, ProductID", and the suffix added below makes
				// it "OrderID DESC, ProductID DESC". A custom name such as "UnitPrice" becomes
				// "UnitPrice DESC".
				if (string.IsNullOrEmpty(propertyName)) propertyName = "OrderID " + (isAsc ? "ASC" : "DESC") + ", ProductID";
				
				IQueryable<Northwind.Model.OrderDetails> list;
				if (string.IsNullOrEmpty(conditionLinq))
				{
					list = isAsc ? db.OrderDetailss.OrderBy(propertyName + " ASC") : db.OrderDetailss.OrderBy(propertyName + " DESC");
					// The count runs on the filtered, ordered query before paging, so total is the
					// number of all matching rows and not the size of the page.
					total = list.Count();
				}
				else
				{
					list = isAsc ? db.OrderDetailss.Where(conditionLinq).OrderBy(propertyName + " ASC") : db.OrderDetailss.Where(conditionLinq).OrderBy(propertyName + " DESC");
					total = list.Count();
				}

				// pageIndex counts from zero. For example, pageSize 10 and pageIndex 2 skip 20
				// rows and return rows 21 to 30.
				IList<Northwind.Model.OrderDetails> models = list.Skip(pageSize * pageIndex).Take(pageSize).ToList();
				return models;
			}
		}

		/// <summary>
		/// 获取当前页的数据集 及 统计数据，用Sql操作数据库
		/// </summary>
		/// <param name="pageSize">每页记录数量</param>
		/// <param name="pageIndex">页索引</param>
		/// <param name="conditionSQL">Sql过滤条件</param>
		/// <param name="isAsc">排序方式：true 顺正序，false 倒序</param>
		/// <param name="sortField">排序字段</param>
		/// <param name="total">记录总数，第一次请求时：total = 0</param>
		/// <param name="bStatistics">是否要统计</param>
		/// <returns>System.Collections.Hashtable</returns>
		public System.Collections.Hashtable GetPages(int pageSize, int pageIndex, string conditionSQL,
				bool isAsc, string sortField, int total, bool bStatistics = false)
		{
			var sbSql = new StringBuilder();
			sbSql.Append("SELECT ");
			sbSql.Append(" [me].[OrderID]");
			sbSql.Append(",[me].[ProductID]");
			sbSql.Append(",[me].[UnitPrice]");
			sbSql.Append(",[me].[Quantity]");
			sbSql.Append(",[me].[Discount]");
			sbSql.Append(" FROM [Order Details] AS [me] ");

			string sql = sbSql.ToString();
			// The count query shares the FROM clause and, below, the same WHERE text, so total and
			// the page data describe the same row set.
			string sqlCount = "Select Count(*) FROM [Order Details] AS [me] ";

			//动态生成Where
			if (!string.IsNullOrEmpty(conditionSQL))
			{
				sql = sql + " WHERE " + conditionSQL;
				sqlCount = sqlCount + " WHERE " + conditionSQL;
			}
			//动态生成Sort
			string sort = "";
			if (!string.IsNullOrEmpty(sortField))
			{
				// The direction is added to the end of sortField, so "UnitPrice, OrderID" sorted
				// descending affects only OrderID. An empty sortField passes an empty sort string.
				sort = " ORDER BY " + sortField;
				if (!isAsc)
					sort = sort + " desc";
			}

			var hash = new System.Collections.Hashtable();
			IList<System.Collections.Hashtable> models = new List<System.Collections.Hashtable>();
			// The count query runs only for the first page or when the caller passes total = 0.
			// For later pages the caller's total is reused and returned unchanged, so callers
			// should pass back the total from their first request.
			if (pageIndex == 0 || total == 0)
			{
				models = DBUtil.GetPages(pageSize, pageIndex, sql, sqlCount, sort, out total);
				//统计数据
				if (bStatistics)
				{
					// Statistics are merged only on that first-request path. The "data" and
					// "total" keys written afterwards would replace any statistic with the same
					// key.
					System.Collections.Hashtable htStatistics = GetStatistics(conditionSQL);
					foreach (System.Collections.DictionaryEntry item in htStatistics)
					{
						hash[item.Key.ToString()] = item.Value;
					}
				}
			}
			else
			{
				models = DBUtil.GetPages(pageSize, pageIndex, sql, sort);
			}
			// The result always holds "data", a list of row Hashtables from DBUtil, and "total".
			hash["data"] = models;
			hash["total"] = total;
			return hash;
		}

		/// <summary>
		/// 总量统计
		/// </summary>
		/// <param name="conditionSQL"></param>
		/// <returns></returns>
		private System.Collections.Hashtable GetStatistics(string conditionSQL)
		{
			// Returns a new empty table whatever the condition, so GetPages adds no statistic
			// keys.
			System.Collections.Hashtable hash = new System.Collections.Hashtable();
			return hash;
		}
		#endregion
		#endregion

		#region 添加数据
		/// <summary>
		/// 插入记录
		/// </summary>
		/// <param name="model">插入的记录实体</param>
		/// <returns>bool</returns>
		public bool Insert(Northwind.Model.OrderDetails model)
		{
			if (model == null)
			{
				strLastErr = "要保存的对象为null";
				return false;
			}
			using (NorthwindContext db = new NorthwindContext())
			{
				// Add marks the entity as Added, and SaveChanges returns the number of rows
				// written, so success means at least one row was inserted.
				db.OrderDetailss.Add(model);
				try
				{
					return db.SaveChanges() > 0;
				}
				catch (System.Data.Entity.Validation.DbEntityValidationException e)
				{
					// Only the first error of the first failing entity is reported and logged,
					// even when several properties fail validation.
					var error = e.EntityValidationErrors.First().ValidationErrors.First();
					strLastErr = "属性" + error.PropertyName + "错误：" + error.ErrorMessage;
					LogHelper.CreateLog(strLastErr, this.ToString(), "Insert()", "", "oa");
					return false;
				}
                catch (Exception ex)
                {
                    // Errors other than validation errors, such as a duplicate key on insert, are
                    // routed through SetLastError.
                    SetLastError(ex);
                    return false;
                }
			}
		}
		#endregion

		#region 更新数据
		/// <summary>
		///  根据实体对象保存
		/// </summary>
		/// <param name="model">要保存的实体</param>
		/// <returns>bool</returns>
		public bool Update(Northwind.Model.OrderDetails model)
		{
			if (model == null)
			{
				strLastErr = "要保存的对象为null";
				return false;
			}
			using (NorthwindContext db = new NorthwindContext())
			{
                try
                {
                    // Find takes the key values in key order, OrderID then ProductID, and the
                    // loaded row is tracked by this context. SaveChanges writes whatever changes
                    // that tracked row has after the comparison call, and returns false when there
                    // are none.
                    var old = db.OrderDetailss.Find(model.OrderID, model.ProductID);
                    string[] diff = DataValidator.UpdateDifferent<Northwind.Model.OrderDetails>(old, model);
                    return db.SaveChanges() > 0;
                }
                catch (System.Data.Entity.Validation.DbEntityValidationException e)
                {
                    var error = e.EntityValidationErrors.First().ValidationErrors.First();
                    strLastErr = "属性" + error.PropertyName + "错误：" + error.ErrorMessage;
                    LogHelper.CreateLog(strLastErr, this.ToString(), "Update()", "", "oa");
                    return false;
                }
                catch (Exception ex)
                {
                    SetLastError(ex);
                    return false;
                }
			}
		}

        /// <summary>
		///  根据实体对象保存部分字段
		/// </summary>
		/// <param name="model">实体字段</param>
        /// <param name="SetKes">要保存的字段，属性名数组,不能为空</param>
        /// <param name="FilterKeys">过滤掉的字段，属性名数组,优先于SetKes</param>
		/// <returns>bool</returns>
        public bool UpdateForm(Northwind.Model.OrderDetails model, string[] SetKes =null, string[] FilterKeys = null)
        {
            if (model == null)
            {
				strLastErr = "要保存的对象为null";
				return false;
            }
            // An explicit list of properties is required, so this method never writes every column
            // by default.
            if (SetKes == null || (SetKes != null && SetKes.Length == 0))
            {
                strLastErr = "没有指订要修改的属性名称集合";
                return false;
            }
			using (NorthwindContext db = new NorthwindContext())
			{
                try
                {
                    // Attaching the detached model as Unchanged tells the context it matches the
                    // database, so only the properties flagged below go into the UPDATE.
                    var entry = db.Entry<Northwind.Model.OrderDetails>(model);
                    entry.State = System.Data.Entity.EntityState.Unchanged;
                    for (int i = 0; i < SetKes.Length; i++)
                    {
                        if (!string.IsNullOrEmpty(SetKes[i]))
                        {
                            // FilterKeys takes precedence. For example, SetKes
                            // {"Quantity","Discount"} with FilterKeys {"Discount"} updates only
                            // Quantity, and blank names are ignored.
                            if (FilterKeys != null && FilterKeys.Contains(SetKes[i]))
                            {
                                continue;
                            }
                            entry.Property(SetKes[i]).IsModified = true;
                        }
                    }
                    // If every name was filtered out, nothing is modified, SaveChanges returns 0
                    // and the result is false.
                    return db.SaveChanges() > 0;
                }
                catch (System.Data.Entity.Validation.DbEntityValidationException e)
                {
                    var error = e.EntityValidationErrors.First().ValidationErrors.First();
                    strLastErr = "属性" + error.PropertyName + "错误：" + error.ErrorMessage;
                    LogHelper.CreateLog(strLastErr, this.ToString(), "UpdateForm()", "", "oa");
                    return false;
                }
                catch (Exception ex)
                {
                    SetLastError(ex);
                    return false;
                }
			}
        }
		#endregion

		#region 删除
		/// <summary>
		/// 删除记录
		/// </summary>
		/// <param name="Keys">OrderDetails的主键C#名称集合,用,分隔开</param>
		/// <param name="CompanyCode">记录所属的公司</param>
		/// <param name="OpMaker">操作人</param>
		/// <returns>bool</returns>
		public bool Delete(string Keys, string CompanyCode = null, string OpMaker = null)
		{
			// Keys is either one OrderID or a comma-separated list of them, parsed with
			// Convert.ToInt32 outside the try block, so a non-numeric key throws to the caller.
			if (string.IsNullOrEmpty(Keys))
			{
				strLastErr = "参数为空值";
				return false;
			}
			using (NorthwindContext db = new NorthwindContext())
			{
				int OrderID;
				bool bDataChanged = false;
				Northwind.Model.OrderDetails model = null;

				if (Keys.IndexOf(",") < 0)
				{
                	OrderID = System.Convert.ToInt32(Keys);
					// Removes only the first row found for that OrderID, the same lookup used by
					// GetOne.
					model = db.OrderDetailss.FirstOrDefault(d => d.OrderID == OrderID);
					if (model != null)
					{
						db.OrderDetailss.Remove(model);
						bDataChanged = true;
					}
					else
					{
						strLastErr = string.Format("没有找到OrderID={0}记录", Keys);
					}
				}
				else
				{
					// RemoveEmptyEntries drops blanks, so "10248,,10249," yields two IDs. IDs with
					// no matching row are skipped without setting strLastErr.
					var idList = Keys.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
					for (int i = idList.Length - 1; i >= 0; i--)
					{
						OrderID = System.Convert.ToInt32(idList[i]);
						model = db.OrderDetailss.FirstOrDefault(d => d.OrderID == OrderID);
						if (model != null)
						{
							db.OrderDetailss.Remove(model);
							if (!bDataChanged)
								bDataChanged = true;
						}
					}
				}
				// When nothing matched, the method returns false without calling SaveChanges.
				if (bDataChanged)
				{
					try
					{
						return db.SaveChanges() > 0;
					}
					catch (Exception ex)
					{
						SetLastError(ex);
						return false;
					}
				}
				return false;
			}
		}

		/// <summary>
		/// 删除记录
		/// </summary>
		/// <param name="Keys">OrderDetails的主键C#名称集合,用,分隔开</param>
		/// <param name="files">附件路径</param>
		/// <param name="OpMaker">操作人</param>
		/// <returns></returns>
		public bool Delete(string Keys, out IList<string> files, string OpMaker = null)
		{
			// files is always an empty list, and CompanyCode and OpMaker fall back to their
			// defaults in the call below.
			files = new List<string>();
			return Delete(Keys);
		}
		#endregion

		#region 保存
		/// <summary>
		/// 保存记录
		/// </summary>
		/// <param name="model">要保存的实体</param>
		/// <returns>bool</returns>
		public bool Save(Northwind.Model.OrderDetails model)
		{
			if (model == null)
				return false;
			// Checks both key columns with an extra query. An OrderID of 0 or no existing row
			// means Insert, and otherwise the row is updated through Update.
			if (model.OrderID == 0 || GetList(d => d.OrderID == model.OrderID && d.ProductID == model.ProductID).Count == 0) //判定主键为0或记录不存在
			{
				return Insert(model);
			}
			else
			{
				return Update(model);
			}
		}

		/// <summary>
		/// 保存记录集合
		/// </summary>
		/// <param name="models">要保存的实体集合</param>
		/// <returns>bool</returns>
		public bool Save(IList<Northwind.Model.OrderDetails> models)
		{
			if (models == null || models.Count == 0)
			{
				strLastErr = "要保存的对象为null或者数量为0";
				return false;
			}

			using (NorthwindContext db = new NorthwindContext())
			{
				int Records = 0;
				for (int i = models.Count - 1; i >= 0; i--)
				{
					Northwind.Model.OrderDetails model = models[i];
					// _state is compared with the literal text "null", not a null reference, so
					// items whose _state is actually null or any other value are neither queued
					// nor counted.
					if (model._state == "null" || model._state == "added")
					{
						db.OrderDetailss.Add(model);
						Records++;
					}
					else if (model._state == "modified")
					{
						// Marking the entry Modified writes every column of that row, unlike
						// UpdateForm, which writes only chosen columns.
						db.Entry(model).State = System.Data.Entity.EntityState.Modified;
						Records++;
					}
					else if (model._state == "removed")
					{
                        // Attach first makes the detached item tracked so that Remove can turn it
                        // into a DELETE by key.
                        db.OrderDetailss.Remove(db.OrderDetailss.Attach(model));
						Records++;
					}
				}
				try
				{
					if (Records > 0)
					{
						bool saved = db.SaveChanges() > 0;
						// Reached only when SaveChanges does not throw. It then clears _state on
						// every item in the list, including ones that were skipped, so resaving
						// the same list later queues nothing.
						foreach (var m in models) m._state = null; //保存成功后清空_state
						return saved;
					}
					else
					{
						// All items had unqueued states, so nothing is sent to the database.
						strLastErr = "没有需要更新的数据";
						return false;
					}
				}
				catch (Exception ex)
				{
					SetLastError(ex);
					return false;
				}
			}
		}
		#endregion
    }
}
