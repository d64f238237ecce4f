/*
 * Reads and writes Suppliers rows along two paths. One path uses a NorthwindContext that is
 * created and disposed inside each method, with dynamic LINQ strings or lambda expressions. The
 * other builds SQL text that DBUtil runs, returning DataTables or Hashtables. Because each context
 * is disposed before returning, returned entities are detached, and later changes must come back
 * through Update, UpdateForm or Save. Failures are reported through the strLastErr field, which
 * every method on the same instance shares. Successful calls never clear that field, so
 * GetLastError is only meaningful right after a false or null result.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Linq.Dynamic.Core;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;
using Northwind.Model;
using Northwind.DAL.Common;

namespace Northwind.DAL
{
	/// <summary>
	/// 客户操作类
	/// </summary>
	public class SuppliersDAL : Northwind.IDAL.ISuppliers
	{
        #region 声明
        /// <summary>
        /// 表名
        /// </summary>
        private const string TableName = "Suppliers";
        /// <summary>
        /// 表字段
        /// </summary>
        private const string TableFields = "SupplierID,CompanyName,ContactName,ContactTitle,Address,City,Region,PostalCode,Country,Phone,Fax,HomePage";
        /// <summary>
        /// 数据错误信息
        /// </summary>
        private string strLastErr = "";
        #endregion

        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public SuppliersDAL()
        {
        }
        #endregion

		#region 设置/获取错误信息
		/// <summary>
        /// 获取错误信息
        /// </summary>
        /// <returns></returns>
        public string GetLastError()
        {
            // Returns whatever the most recent failing call stored, even if later calls succeeded.
            return strLastErr;
        }
		/// <summary>
        /// 设置错误信息
        /// </summary>
        /// <param name="ex"></param>
        private void SetLastError(Exception ex, string methodName = "", string companyCode = "")
        {
            // GetBaseException follows InnerException to the innermost exception. For example, a
            // DbUpdateException wrapping a SqlException yields the SQL Server message.
            Exception baseException=ex.GetBaseException();
            strLastErr = baseException != null ? baseException.Message : ex.Message;
            // this.ToString() gives the class's full type name here. The callers in this class
            // pass only the exception, so the method name and company code are logged as empty
            // strings.
            LogHelper.CreateLog(strLastErr, this.ToString(),
                methodName, companyCode, "oa");
        }
        #endregion

        #region 查询记录
        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        /// <param name="SupplierID">$487:SupplierID$</param>
        /// <param name="state">all 表示所有，old表示原始（数据库），new表示最新内存的（如果没有修改，那么这个值和old完全一样）</param>
        /// <returns>成功返回一个对象，失败返回null；具体错误信息，请调用GetLastError()方法。</returns>
        public Suppliers GetOne(int SupplierID, string state = "all")
        {
            // The context lives only for this call, so the returned entity is not tracked by any
            // context afterwards.
            using (NorthwindContext context = new NorthwindContext())
            {
                // 查询方法一：(获取一条记录)
                Suppliers model = null;
                // Find looks up the entity by primary key, querying the database when the context
                // does not already hold it.
                model = context.Supplierss.Find(SupplierID);

                if (model == null)
                {
                    // A missing key is not an exception; it is reported only through the message
                    // and the null result.
                    strLastErr = string.Format("没有找到SupplierID={0}记录", SupplierID);
                    return null;
                }

                return model;
            }
        }
        /// <summary>
		/// 得到所有对象实体（实例方法示例）
		/// </summary>
        /// <param name="conditionLinq">$489:表达式条件(可以为空或者null)$</param>
		/// <returns>成功返回一组对象实体，失败返回null；具体错误信息，请调用GetLastError()方法。</returns>
        public IList<Suppliers> GetList(string conditionLinq)
        {
            using (NorthwindContext context = new NorthwindContext())
            {
                // A null or empty condition returns every row of the table.
                if (!string.IsNullOrEmpty(conditionLinq))
                {
                    // The string is parsed by System.Linq.Dynamic.Core and translated to SQL, for
                    // example "City == \"London\"". A malformed string throws from this call, and
                    // the exception is not caught here.
                    return context.Supplierss.Where(conditionLinq).ToList();
                }
                else
                {
                    return context.Supplierss.ToList();
                }
            }
        }
        /// <summary>
		/// 得到只填充指定字段的一组对象实体
		/// </summary>
        /// <param name="top">返回记录数，等于0表示返回所有记录</param>
        /// <param name="selector">要查询和返回的字段</param>
        /// <param name="conditionLinq">$489:表达式条件(可以为空或者null)$</param>
        /// <param name="order">排序字符串（类似于LINQ主字符串的写法）</param>
		/// <returns>返回一组对象实体</returns>
        public IList<Suppliers> GetList(int top, string selector, string conditionLinq, string order)
        {
            using (NorthwindContext context = new NorthwindContext())
            {
                // Filter, then sort, then Take, so that top selects the first rows of the sorted,
                // filtered set.
                IQueryable<Suppliers> queryList = context.Supplierss;
                if (!string.IsNullOrEmpty(conditionLinq))
                    queryList = queryList.Where(conditionLinq);
                if (!string.IsNullOrEmpty(order))
                    queryList = queryList.OrderBy(order);
                // A top of zero or less applies no limit.
                if (top > 0)
                    queryList = queryList.Take(top);
                //query数据并选择字段
                var query = queryList.Select(selector);

                //返回指定的属性集合
                IList<Suppliers> modellist = new List<Suppliers>();
                // The property list comes from the first row's type and is reused for later rows,
                // since every item of the projection has the same type. i serves both as the
                // first-row flag and as the property count.
                PropertyInfo[] propertylist = new PropertyInfo[] { };
                int i = 0;
                foreach (var item in query)
                {
                    Suppliers _model = new Suppliers();
                    if (i == 0)
                    {
                        propertylist = item.GetType().GetProperties();
                        i = propertylist.Length;
                    }
                    for (int j = 0; j < i; j++)
                    {
                        // Copies each projected value onto a new Suppliers with the same property
                        // name, and skips names that Suppliers lacks. With "new (SupplierID,
                        // City)", each result has only SupplierID and City set, and the rest keep
                        // their defaults.
                        PropertyInfo property = _model.GetType().GetProperty(propertylist[j].Name);
                        if (property != null)
                        {
                            property.SetValue(_model, propertylist[j].GetValue(item, null), null);
                        }
                    }
                    modellist.Add(_model);
                }
                return modellist;
            }
        }
        /// <summary>
		/// 根据Lambda表达式条件得到一组对象实体
        /// </summary>
		/// <param name="whereLambda">查询时的过滤表达式</param>
		/// <returns>成功返回一个对象集合</returns>
        public IList<Suppliers> GetList(Expression<Func<Suppliers, bool>> whereLambda)
        {
            using (NorthwindContext context = new NorthwindContext())
            {
                // The expression is translated to SQL, so it may only use members and methods that
                // Entity Framework can translate.
                return context.Supplierss.Where(whereLambda).ToList();
            }
        }
        /// <summary>
        /// 根据Lambda表达式条件和排序得到前top条对象实体
        /// </summary>
        /// <typeparam name="S">排序字段的类型</typeparam>
        /// <param name="whereLambda">查询时的过滤表达式</param>
        /// <param name="orderLambda">排序条件(必须指定)</param>
        /// <param name="isAsc">是否升序</param>
        /// <param name="top">记录总数（小于1时按1处理）</param>
        /// <returns>成功返回一组对象</returns>
        public IList<Suppliers> GetList<S>(int top, Expression<Func<Suppliers, bool>> whereLambda,
            Expression<Func<Suppliers, S>> orderLambda, bool isAsc = false)
        {
            using (NorthwindContext context = new NorthwindContext())
            {
                // Here a top of 0 becomes 1 and returns one row, unlike the string-based GetList,
                // where 0 means all rows.
                if (top < 1) top = 1;
                // isAsc defaults to false, so the order is descending unless the caller asks
                // otherwise.
                if (isAsc)
                    return context.Supplierss.Where(whereLambda).OrderBy(orderLambda).Take(top).ToList();
                else
                    return context.Supplierss.Where(whereLambda).OrderByDescending(orderLambda).Take(top).ToList();
            }
        }
        /// <summary>
        /// 直接使用SQL的情况
        /// </summary>
        /// <param name="conditionSQL">查询SUL条件</param>
        /// <param name="orderSQL">排序SUL条件</param>
        /// <param name="top">返回记录总数，等于0表示返回所有</param>
        /// <returns>失败则抛出异常</returns>
        public IList<Suppliers> GetListUseSQL(string conditionSQL, string orderSQL = null, int top = 0)
        {
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append("SELECT ");
            // The TOP clause is only emitted for a positive top.
            if (top > 0)
                sbSql.AppendFormat(" TOP {0} ", top);
            // The table is aliased as [me], so conditionSQL and orderSQL may refer to columns as
            // [me].[Column] or by bare name.
            sbSql.Append(" [me].[SupplierID]");
            sbSql.Append(",[me].[CompanyName]");
            sbSql.Append(",[me].[ContactName]");
            sbSql.Append(",[me].[ContactTitle]");
            sbSql.Append(",[me].[Address]");
            sbSql.Append(",[me].[City]");
            sbSql.Append(",[me].[Region]");
            sbSql.Append(",[me].[PostalCode]");
            sbSql.Append(",[me].[Country]");
            sbSql.Append(",[me].[Phone]");
            sbSql.Append(",[me].[Fax]");
            sbSql.Append(",[me].[HomePage]");
            sbSql.Append(" FROM [Suppliers] AS [me] ");
            // Both fragments are pasted into the SQL text unchanged. They must be valid T-SQL
            // written without the WHERE or ORDER BY keywords, for example "[me].[Country] = 'UK'".
            if (!string.IsNullOrEmpty(conditionSQL)) sbSql.AppendFormat(" WHERE {0}", conditionSQL);
            if (!string.IsNullOrEmpty(orderSQL)) sbSql.AppendFormat(" ORDER BY {0}", orderSQL);

            string sql = sbSql.ToString();
            DataTable dt = DBUtil.GetDataTable(sql);
            IList<Suppliers> modellist = new List<Suppliers>();
            PropertyInfo[] propertylist = new PropertyInfo[] { };
            // A null or empty result yields an empty list, never null.
            if (dt != null && dt.Rows.Count > 0)
            {
                int count = dt.Columns.Count;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    Suppliers _model = new Suppliers();
                    for (int j = 0; j < count; j++)//然后为查询出来的实体赋值
                    {
                        // The selected column names equal the Suppliers property names, so each
                        // column finds its property by name.
                        PropertyInfo property = _model.GetType().GetProperty(dt.Columns[j].ColumnName);
                        if (property != null)
                        {
                            // DBNull cells are skipped, and the property keeps its default value
                            // (null for strings).
                            if (dt.Rows[i][j]!=System.DBNull.Value)
                            {
                                // Reflection SetValue throws ArgumentException if the column's CLR
                                // type cannot be assigned to the property type.
                                property.SetValue(_model, dt.Rows[i][j], null);
                            }
                            else
                            {
                                
                            }
                        }
                    }
                    modellist.Add(_model);
                }
            }

            return modellist;
        }
        /// <summary>
        /// 直接使用SQL的情况
        /// </summary>
        /// <param name="top">返回记录总数，等于0表示返回所有(配套orderSQL一起使用)</param>
        /// <param name="selector">要查询和返回的字段</param>
        /// <param name="conditionSQL">查询SUL条件</param>
        /// <param name="orderSQL">排序SUL条件</param>
        /// <returns></returns>
        public DataTable GetTableUseSQL(int top, string selector, string conditionSQL, string orderSQL)
        {
            StringBuilder sbSql = new StringBuilder("SELECT ");
            if (top > 0)
                sbSql.AppendFormat(" TOP {0} ", top);
            // An empty selector or "*" falls back to the full TableFields list.
            if (string.IsNullOrEmpty(selector) || selector == "*")
                sbSql.Append(TableFields);
            else
                sbSql.Append(selector);
            // No alias is used here, unlike GetListUseSQL, so conditionSQL and orderSQL must use
            // bare column names.
            sbSql.AppendFormat(" FROM {0}", TableName);
            if (!string.IsNullOrEmpty(conditionSQL)) sbSql.AppendFormat(" WHERE {0}", conditionSQL);
            if (!string.IsNullOrEmpty(orderSQL)) sbSql.AppendFormat(" ORDER BY {0}", orderSQL);

            return DBUtil.GetDataTable(sbSql.ToString());
        }
        /// <summary>
		/// 得到一页记录
		/// </summary>
		/// <param name="pageSize">记录数量大小</param>
		/// <param name="pageIndex">当前页数，范围从0开始</param>
		/// <param name="isAsc">是否升序</param>
		/// <param name="propertyName">排序属性(为空时按主键)</param>
		/// <param name="conditionLinq">查询条件LINQ形式的(为null或者""全部)</param>
		/// <param name="total">返回总记录数</param>
		/// <returns>成功返回一组对象</returns>
        public IList<Suppliers> GetPage(int pageSize, int pageIndex, string conditionLinq, bool isAsc,
            string propertyName, out int total)
        {
            using (NorthwindContext context = new NorthwindContext())
            {
                // The out parameter must be assigned on every path. It ends up holding the
                // filtered count, regardless of paging.
                total = 0;
                // Entity Framework needs an ordered query before Skip, which is why the sort
                // property falls back to the primary key. The page size falls back to 10 and the
                // page index to 0.
                if (pageSize < 1) pageSize = 10;
                if (pageIndex < 0) pageIndex = 0;
                if (string.IsNullOrEmpty(propertyName)) propertyName = "SupplierID";
                IQueryable<Suppliers> tempModel;
                if (string.IsNullOrEmpty(conditionLinq))
                {
                    // The dynamic OrderBy string takes the form "City ASC" or "City DESC"; an
                    // unknown property name throws.
                    tempModel = isAsc ? context.Supplierss.OrderBy(propertyName + " ASC") : context.Supplierss.OrderBy(propertyName + " DESC");
                    // Count runs its own COUNT query over the filtered set, before any Skip or
                    // Take.
                    total = tempModel.Count();
                }
                else
                {
                    tempModel = isAsc ? context.Supplierss.Where(conditionLinq).OrderBy(propertyName + " ASC") : context.Supplierss.Where(conditionLinq).OrderBy(propertyName + " DESC");
                    total = tempModel.Count();
                }

                // For example, pageSize 20 and pageIndex 2 skip 40 rows and return rows 41–60.
                IList<Suppliers> models = tempModel.Skip(pageSize * (pageIndex)).Take(pageSize).ToList();

                return models;
            }
        }
        /// <summary>
        /// 得到一个分页记录集 (适用单表查询，使用SQL分页方法)
        /// </summary>
        /// <param name="pageSize">记录数量大小</param>
        /// <param name="pageIndex">当前页数，范围从0开始</param>
        /// <param name="conditionSQL">查询条件</param>
        /// <param name="isAsc">是否升序</param>
        /// <param name="sortField">排序字段名（不包括DESC的关键字）</param>
        /// <param name="total">记录总数</param>
        /// <returns>返回包含data和total的哈希表</returns>
        public Hashtable GetPages(int pageSize, int pageIndex, string conditionSQL, bool isAsc, string sortField, int total, bool bStatistics = false)
        {
            StringBuilder sbSqlData = new StringBuilder();
            sbSqlData.Append("SELECT ");
            sbSqlData.Append(" [me].[SupplierID]");
            sbSqlData.Append(",[me].[CompanyName]");
            sbSqlData.Append(",[me].[ContactName]");
            sbSqlData.Append(",[me].[ContactTitle]");
            sbSqlData.Append(",[me].[Address]");
            sbSqlData.Append(",[me].[City]");
            sbSqlData.Append(",[me].[Region]");
            sbSqlData.Append(",[me].[PostalCode]");
            sbSqlData.Append(",[me].[Country]");
            sbSqlData.Append(",[me].[Phone]");
            sbSqlData.Append(",[me].[Fax]");
            sbSqlData.Append(",[me].[HomePage]");
            sbSqlData.Append(" FROM [Suppliers] AS [me] ");
            // The data query and the count query share the same FROM clause and alias, so one
            // WHERE fragment fits both.
            string sqlData = sbSqlData.ToString();

            string sqlCount = "Select Count(*) FROM [Suppliers] AS [me] ";

            if (!string.IsNullOrEmpty(conditionSQL))
            {
                sqlData = sqlData + " WHERE " + conditionSQL;
                sqlCount = sqlCount + " WHERE " + conditionSQL;
            }

            //开始分页
            string orderby = "";
            // With no sortField, an empty ORDER BY string is passed on to DBUtil.GetPages.
            if (!string.IsNullOrEmpty(sortField))
            {
                orderby = " ORDER BY " + sortField;
                // For example, sortField "City" with isAsc false gives " ORDER BY City desc".
                if (!isAsc)
                    orderby = orderby + " desc";
            }

            Hashtable hashtable = new Hashtable();
            IList<Hashtable> list = new List<Hashtable>();
            // The count query runs only on the first page, or when the caller passes total 0.
            // Otherwise the four-argument overload runs only the data query, and the caller's
            // total is returned unchanged. For example, page 3 with total 57 returns total 57
            // without recounting.
            if (pageIndex == 0 || total == 0)
            {
                list = DBUtil.GetPages(pageSize, pageIndex, sqlData, sqlCount, orderby, out total);

                if (bStatistics) // 是否统计签收和未签收的
                {
                    // Statistics are merged only on the counting branch. Because "data" and
                    // "total" are written afterwards, they overwrite any statistics entries with
                    // those keys.
                    Hashtable statistics = GetStatistics(conditionSQL);
                    foreach (DictionaryEntry entry in statistics)
                    {
                        hashtable[entry.Key.ToString()] = entry.Value;
                    }
                }
            }
            else
            {
                list = DBUtil.GetPages(pageSize, pageIndex, sqlData, orderby);
            }

            hashtable["data"] = list;
            hashtable["total"] = total;

            return hashtable;
        }
        /// <summary>
        /// 不公开的方法（仅公开描述一下这个方法是干什么的）
        /// </summary>
        /// <returns></returns>
        private Hashtable GetStatistics(string conditionSQL)
        {
            Hashtable hashtable = new Hashtable();
            return hashtable;
        }
        #endregion

        #region 保存操作
        /// <summary>
        /// 新增数据
        /// </summary>
        /// <param name="model">对象</param>
        /// <returns>成功返回true,失败返回false；具体错误信息，请调用GetLastError()方法。</returns>
        public bool Insert(Suppliers model)
        {
            if (model == null)
            {
                strLastErr = "要保存的对象为null";
                return false;
            }

            using (NorthwindContext context = new NorthwindContext())
            {
                // Add marks the entity as Added, and SaveChanges issues the INSERT. The result is
                // true when at least one row was written.
                context.Supplierss.Add(model);
                try
                {
                    return context.SaveChanges() > 0;
                }
                catch (System.Data.Entity.Validation.DbEntityValidationException e)
                {
                    // Only the first error of the first invalid entity is reported and logged, for
                    // example "属性CompanyName错误：…".
                    System.Data.Entity.Validation.DbValidationError error =
                        e.EntityValidationErrors.First().ValidationErrors.First();
                    strLastErr = "属性" + error.PropertyName + "错误：" + error.ErrorMessage;
                    LogHelper.CreateLog(strLastErr, this.ToString(), "Insert()", "", "oa");
                    return false;
                }
                catch (Exception ex)
                {
                    // Database and other errors are reduced to the innermost exception message by
                    // SetLastError.
                    SetLastError(ex);
                    return false;
                }
            }
        }
        /// <summary>
        /// 更新数据
        /// </summary>
        /// <param name="model">对象</param>
        /// <returns>成功返回true,失败返回false；具体错误信息，请调用GetLastError()方法。</returns>
        public bool Update(Suppliers model)
        {
            if (model == null)
            {
                strLastErr = "要保存的对象为null";
                return false;
            }

            using (NorthwindContext context = new NorthwindContext())
            {
                try
                {
                    // The entity loaded here is tracked and automatic change detection is on, so
                    // SaveChanges writes whatever properties differ on it. If nothing differs,
                    // SaveChanges returns 0 and Update returns false.
                    Suppliers entity = context.Supplierss.Find(model.SupplierID);
                    //如果需要强制更新指定字段，请看UpdateForm方法保存

                    string[] updatedFields = DataValidator.UpdateDifferent<Suppliers>(entity, model);

                    return context.SaveChanges() > 0;
                }
                catch (System.Data.Entity.Validation.DbEntityValidationException e)
                {
                    System.Data.Entity.Validation.DbValidationError error =
                        e.EntityValidationErrors.First().ValidationErrors.First();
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
        /// 更新
        /// </summary>
        /// <param name="model">要修改的实体</param>
        /// <param name="SetKes">要强制更新的实体属性名称集合</param>
        /// <param name="FilterKeys">不允许修改的实体属性名称集合</param>
        /// <returns>成功返回true,失败返回false；具体错误信息，请调用GetLastError()方法。</returns>
        public bool UpdateForm(Suppliers model, string[] SetKes = null, string[] FilterKeys = null)
        {
            if (model == null)
            {
                strLastErr = "要保存的对象为null";
                return false;
            }
            // At least one property name is required, because only the listed properties are
            // written.
            if (SetKes == null || (SetKes != null && SetKes.Length == 0))
            {
                strLastErr = "没有指订要修改的属性名称集合";
                return false;
            }

            using (NorthwindContext context = new NorthwindContext())
            {
                try
                {
                    //这是update的数据，传进来的实体   
                    DbEntityEntry<Suppliers> entry = context.Entry(model);
                    // Attaching the passed model as Unchanged and then flagging single properties
                    // produces an UPDATE of only those columns, using the model's values, without
                    // loading the row.
                    entry.State = System.Data.Entity.EntityState.Unchanged;
                    for (int i = 0; i < SetKes.Length; i++)
                    {
                        if (!string.IsNullOrEmpty(SetKes[i]))
                        {
                            // FilterKeys overrides SetKes, using case-sensitive matching. For
                            // example, SetKes {"City","Phone"} with FilterKeys {"Phone"} updates
                            // only City.
                            if (FilterKeys != null && FilterKeys.Contains(SetKes[i]))
                                continue;

                            // A name that is not a property of Suppliers makes Property throw
                            // ArgumentException, which is caught below and stored through
                            // SetLastError.
                            entry.Property(SetKes[i]).IsModified = true;
                        }
                    }

                    // If every name was filtered out or empty, nothing is modified, SaveChanges
                    // returns 0, and the result is false.
                    return context.SaveChanges() > 0;
                }
                catch (System.Data.Entity.Validation.DbEntityValidationException e)
                {
                    System.Data.Entity.Validation.DbValidationError error =
                        e.EntityValidationErrors.First().ValidationErrors.First();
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
        /// <summary>
		/// 删除一个或者多个记录
		/// </summary>
		/// <param name="Keys">要删除的记录的ID（多个带逗号隔开）</param>
        /// <param name="CompanyCode">单位编号</param>
        /// <param name="OpMaker">操作人</param>
		/// <returns>成功返回true,失败返回false（具体错误信息，请调用GetLastError()方法）</returns>
        public bool Delete(string Keys, string CompanyCode = null, string OpMaker = null)
        {
            if (string.IsNullOrEmpty(Keys))
            {
                strLastErr = "参数为空值";
                return false;
            }


            using (NorthwindContext context = new NorthwindContext())
            {
                bool hasNeedSave = false;
                // A key list without a comma is treated as one ID. Convert.ToInt32 runs outside
                // any try, so a non-numeric key throws to the caller.
                if (Keys.IndexOf(",") < 0)//没有","是单一对象
                {
                    int ID = Convert.ToInt32(Keys);
                    Suppliers model = context.Supplierss.Find(ID);

                    if (model != null)
                    {
                        context.Supplierss.Remove(model);
                        hasNeedSave = true;
                    }
                    else
                    {
                        // Only the single-ID path records a not-found message; in the multi-ID
                        // path, missing IDs are skipped silently.
                        strLastErr = string.Format("没有找到SupplierID={0}记录", Keys);
                    }
                }
                else//多个对象，用 , 分割
                {
                    // Empty entries are dropped, so "3,,5," deletes IDs 5 and 3. All removals are
                    // staged first and sent by one SaveChanges call.
                    string[] strKeys = Keys.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    for (int i = strKeys.Length - 1; i >= 0; i--)
                    {
                        int ID = Convert.ToInt32(strKeys[i]);
                        Suppliers model = context.Supplierss.Find(ID);
                        if (model != null)
                        {
                            context.Supplierss.Remove(model);
                            if (!hasNeedSave)
                                hasNeedSave = true;
                        }
                    }
                }
                // 保存修改并返回结果信息值
                if (hasNeedSave)
                {
                    try
                    {
                        // True when at least one row was deleted.
                        return context.SaveChanges() > 0;
                    }
                    catch (Exception ex)
                    {
                        SetLastError(ex);
                        return false;
                    }
                }
                // Reached when no requested ID was found, so there was nothing to save.
                return false;
            }
        }
        /// <summary>
		/// 删除一个或者多个记录(同时删除附件)
		/// </summary>
		/// <param name="Keys">要删除的记录的id（多个带逗号隔开）</param>
        /// <param name="files">返回的附件list</param>
        /// <param name="OpMaker">操作人</param>
		/// <returns>成功返回true,失败返回false（具体错误信息，请调用GetLastError()方法）</returns>
        public bool Delete(string Keys, out IList<string> files, string OpMaker = null)
        {
            // The files list is always returned empty. The call delegates to the key-only Delete,
            // passing no company code or operator.
            files = new List<string>();

            return Delete(Keys);
        }
        /// <summary>
        /// 保存数据：如果ID是0(系统默认的自增)，那么就新增，否则就更新
        /// </summary>
        /// <param name="model">对象</param>
        /// <returns>成功返回true,失败返回false；具体错误信息，请调用GetLastError()方法。</returns>
        public bool Save(Suppliers model)
        {
            if (model == null)
                return false;

            // An ID of 0 means the record is new and goes to Insert; any other ID goes to Update,
            // which loads the row by that ID.
            if (model.SupplierID == 0)
            {
                return Insert(model);
            }
            else
            {
                return Update(model);
            }
        }
        /// <summary>
        /// 保存数据集（Suppliers中有两个前端标记需要说明一下：
        /// 每一个model中都有存在一个_state属性，赋值将影响前端执行的操作状态值，
        /// 该属性属于前端临时标记，不会存在DB表字段与该属性对应；
        /// 后台前端会根据state的值执行不同的操作。
        /// 规定如下
        /// null新增
        /// removed删除
        /// modified修改
        /// 更新成功后,后台执行如下操作清空model._state的值)
        ///_common._state = null;
        /// </summary>
        /// <param name="models">Suppliers集合</param>
        /// <returns>成功返回true,失败返回false；具体错误信息，请调用GetLastError()方法。</returns>
        public bool Save(IList<Suppliers> models)
        {
            if (models == null || models.Count == 0)
            {
                strLastErr = "要保存的对象为null或者数量为0";
                return false;
            }

            using (NorthwindContext context = new NorthwindContext())
            {
                // count tracks staged operations, not rows affected; it only decides whether
                // SaveChanges is called at all.
                int count = 0;
                //注意：要反着遍历，前面删除一部分会导致前端的list的totalCount变化，
                //从而导致后台循环条件models.Count始终小于前端的totalCount值。
                for (int i = models.Count - 1; i >= 0; i--)
                {
                    Suppliers model = models[i];
                    //根据标记_state的值(属性标记)，判断并执行不同的操作

                    if (model._state == "null" || model._state == "added")
                    {
                        context.Supplierss.Add(model);
                        count++;
                    }
                    else if (model._state == "modified")
                    {
                        // Marking the whole entry Modified makes the UPDATE write every mapped
                        // column from the model.
                        context.Entry(model).State = System.Data.Entity.EntityState.Modified;
                        count++;
                    }
                    else if (model._state == "removed")
                    {
                        // Attach followed by Remove deletes by key without first loading the row.
                        context.Supplierss.Remove(context.Supplierss.Attach(model));
                        count++;
                    }
                }
                
                try
                {
                    if (count > 0)
                    {
                        bool saved = context.SaveChanges() > 0;
                        // Every model's _state is cleared after a save that does not throw,
                        // including models that were not staged. If SaveChanges throws, the states
                        // are kept, so the same list can be submitted again.
                        foreach (var m in models) m._state = null; //保存成功后清空_state
                        return saved;
                    }
                    else
                    {
                        // All models carried unrecognised states, so nothing was sent to the
                        // database.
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
