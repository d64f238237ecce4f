/*
 * Reads and writes the Region table through the NorthwindContext Entity Framework context, and
 * each public method opens and disposes its own context. Reads are offered three ways: dynamic
 * LINQ strings via System.Linq.Dynamic.Core, typed lambda expressions, and raw SQL text run
 * through DBUtil, whose DataTable rows are mapped back onto Region by matching column names to
 * property names. Write methods return false rather than throwing; the message is kept in
 * strLastErr for GetLastError, and exceptions are also logged through LogHelper. Save chooses
 * Insert or Update by key, and the list overload applies each model's _state flag in a single
 * SaveChanges.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Collections;
using System.Data.Entity;
using System.Data.Entity.Validation;
using System.Reflection;
using System.Linq.Expressions;
using System.Dynamic;
using System.Linq.Dynamic.Core;

using Northwind.DAL.Common;

using Northwind.Model;

namespace Northwind.DAL
{
    /// <summary>
    /// 此类可以为业务逻辑层(BLL)直接调用的方法集合
    /// 数据访问层，实现 IDAL.IRegion 接口
    /// </summary>
    public class RegionDAL : Northwind.IDAL.IRegion
    {
        #region 构造函数和常量

        /// <summary>
        /// Only GetTableUseSQL builds its FROM clause from this name; the other SQL builders spell
        /// out [Region] AS [me].
        /// </summary>
        private const string TableName = "Region";

                private const string TableFields = @"RegionID,RegionDescription";

        public RegionDAL()
        {
        }
        #endregion


        #region 常用方法
        /// <summary>
        /// 错误消息
        /// </summary>
        private string strLastErr = "";

        /// <summary>
        /// 返回最后执行命令执行后的错误信息。
        /// </summary>
        public string GetLastError()
        {
            // Successful calls leave the previous message in place, so read this only after a
            // method has returned false or null.
            return strLastErr;
        }
        private void SetLastError(Exception ex, string methodName = "", string companyCode = "")
        {
            // GetBaseException walks to the innermost exception, so the stored message is the root
            // cause rather than an outer wrapper's text.
            Exception exi = ex.GetBaseException();
            this.strLastErr = exi == null ? ex.Message : exi.Message;

            // The source recorded is this.ToString(), the type's full name, and the log folder
            // falls back to the default "oa".
            LogHelper.CreateLog(this.strLastErr, this.ToString(), methodName, companyCode);
        }
        #endregion

        #region 获取数据公共方法

        /// <summary>
        /// 根据键值获取对象,如果没有找到，返回null，并且可以用GetLastError()获取信息
        /// </summary>
        /// <param name="RegionID">主键</param>
        public Northwind.Model.Region GetOne(int RegionID, string state = "all")
        {
            using (NorthwindContext dbContext = new NorthwindContext())
            {
                                                  Northwind.Model.Region model =  null;
                // The context is new and tracks nothing, so Find always queries the database here.
                model = dbContext.Regions.Find(RegionID);
                if (model == null)
                {
                    // A missing key does not throw: null is returned and this message names the
                    // key that was not found.
                    strLastErr = string.Format("没有找到RegionID={0}记录", RegionID);
                }
                return model;
            }
        }
        /// <summary>
        /// 获取某个实体的集合
        /// </summary>
        /// <param name="conditionLinq">xrm表达式</param>
        public IList<Northwind.Model.Region> GetList(string conditionLinq)
        {
            using (NorthwindContext dbContext = new NorthwindContext())
            {
                if (!String.IsNullOrEmpty(conditionLinq))
                {
                    // The string is parsed by System.Linq.Dynamic.Core, e.g. "RegionID > 2", and
                    // ToList runs the query before the context is disposed.
                    return dbContext.Regions.Where(conditionLinq).ToList();
                }
                else
                {
                    return dbContext.Regions.ToList(); 
                }
            }
        }

        /// <summary>
        /// 使用动态连接-获取某个实体的集合
        /// </summary>
        /// <param name="top">前几条记录</param>
        /// <param name="selector">结果选择器 
        /// '参考： http://msdn.microsoft.com/zh-cn/library/bb397894.aspx 

        /// string.Format("new ({0}) ", ""RegionID,RegionDescription";) 
        /// </param>

        /// <param name="conditionLinq">条件表达式 
        /// 参考： http://msdn.microsoft.com/zh-cn/library/bb546165.aspx
        /// </param>
        /// <param name="order">排序表达式，
        /// 参考： http://msdn.microsoft.com/zh-cn/library/bb473792.aspx
        /// </param>
        public IList<Northwind.Model.Region> GetList(int top, string selector, string conditionLinq, string order)
        {
            using (NorthwindContext dbContext = new NorthwindContext())
            {
                //获取指定条件的集合
                var query = string.IsNullOrEmpty(conditionLinq) ? dbContext.Regions : dbContext.Regions.Where(conditionLinq);
                //排序

                if (!string.IsNullOrEmpty(order))
                {
                    // A dynamic ordering string such as "RegionDescription desc"; it is applied
                    // before Take so that top picks from the ordered rows.
                    query = query.OrderBy(order);
                }
                //获取指定条数
                if (top > 0)
                {
                    query = query.Take(top);
                }

                // A string selector such as "new (RegionID, RegionDescription)" yields rows of a
                // runtime-generated type, so they cannot be cast to Region and are copied property
                // by property below.
                var selectQuery = query.Select(selector);

                IList<Northwind.Model.Region> list = new List<Northwind.Model.Region>();
                //只获取公开的实例属性
                BindingFlags bindingAttr = BindingFlags.Instance | BindingFlags.Public;
                // Placeholder only; it is replaced by the real property list when the first row is
                // read.
                PropertyInfo[] arrPi = new PropertyInfo[1];
                int propertysCount = 0;
                IEnumerator enumerator = selectQuery.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    Northwind.Model.Region model = new Northwind.Model.Region();
                    // Every row of the projection has the same runtime type, so its property list
                    // is read once, from the first row.
                    if (propertysCount == 0)
                    {
                        arrPi = enumerator.Current.GetType().GetProperties(bindingAttr);
                        propertysCount = arrPi.Length;
                    }
                    for (int j = 0; j < propertysCount; j++)
                    {
                        // Properties are matched by name: projected members with no Region
                        // counterpart are skipped, and Region properties left out of the selector
                        // keep their default values.
                        PropertyInfo propSet = model.GetType().GetProperty(arrPi[j].Name, bindingAttr);
                        if (propSet != null)
                            propSet.SetValue(model, arrPi[j].GetValue(enumerator.Current, null), null);
                    }
                    list.Add(model);
                }
                return list;
            }
        }
        /// <summary>
        /// 获取某个实体的集合-使用lambda
        /// </summary>

        /// <param name="whereLambda">whereLambda</param> 
        public IList<Northwind.Model.Region> GetList(Expression<Func<Northwind.Model.Region, bool>> whereLambda)
        {
            using (NorthwindContext dbContext = new NorthwindContext())
            {
                // The expression is translated by Entity Framework into the SQL WHERE clause, so
                // it may only use members that EF can translate.
                return dbContext.Regions.Where(whereLambda).ToList();
            }
        }

        /// <summary>
        /// 获取某个实体的集合-使用lambda
        /// </summary>

        /// <param name="top">前几条</param> 
        /// <param name="whereLambda">whereLambda</param> 
        /// <param name="orderLambda">orderLambda</param>
        /// <param name="isAsc">是否升序</param>
        /// <returns>集合</returns>
        public IList<Northwind.Model.Region> GetList<S>(int top, Expression<Func<Northwind.Model.Region, bool>> whereLambda
        , Expression<Func<Northwind.Model.Region, S>> orderLambda, bool isAsc = false)
        {
            using (NorthwindContext dbContext = new NorthwindContext())
            {
                // A top below 1 becomes 1, so this overload always limits the result; e.g. top 0
                // returns at most one row. isAsc defaults to false, which gives descending order.
                if (top < 1) top = 1;
                if (isAsc)
                {
                    return dbContext.Regions.Where(whereLambda).OrderBy<Northwind.Model.Region, S>(orderLambda).Take(top).ToList();
                }
                else
                {
                    return dbContext.Regions.Where(whereLambda).OrderByDescending<Northwind.Model.Region, S>(orderLambda).Take(top).ToList();
                }
            }
        }

        /// <summary>
        /// 获取实体集合－SQL方式
        /// </summary> 
        /// <param name="conditionSQL">条件字符串,直接用sql，不要加where,参考：[Id]=1 and [Name]=abc</param>
        /// <param name="orderSQL">排序字符串,直接用sql，不要加orderby</param>
        /// <param name="top">记录总数，不加限制条数请填0</param>
        /// <returns>实体集合</returns>
        public IList<Northwind.Model.Region> GetListUseSQL(string conditionSQL, string orderSQL = null, int top = 0)
        {
            
			// conditionSQL and orderSQL are inserted into the statement text as given; e.g. top 5,
			// "[RegionID]>1" and "[RegionID] desc" give SELECT TOP 5
			// [me].[RegionID],[me].[RegionDescription] FROM [Region] AS [me] WHERE [RegionID]>1
			// ORDER BY [RegionID] desc.
			StringBuilder strSql = new StringBuilder();
			strSql.Append("SELECT ");
            if (top > 0) 
				strSql.AppendFormat(" TOP {0} ", top);
			strSql.Append(" [me].[RegionID]");
            strSql.Append(",[me].[RegionDescription]");
			strSql.Append(" FROM [Region] AS [me] ");
            if (!string.IsNullOrEmpty(conditionSQL)) strSql.AppendFormat(" WHERE {0}", conditionSQL);
            if (!string.IsNullOrEmpty(orderSQL)) strSql.AppendFormat(" ORDER BY {0}", orderSQL);

            string strSQL = strSql.ToString();

            // A null table and a table with no rows both lead to an empty list rather than null.
            DataTable dt = DBUtil.GetDataTable(strSQL);

            IList<Northwind.Model.Region> list = new List<Northwind.Model.Region>();
            //填充数据
            if (dt != null && dt.Rows.Count > 0)
            {
                //只获取公开的实例属性
                BindingFlags bindingAttr = BindingFlags.Instance | BindingFlags.Public 
                    ;
                PropertyInfo[] arrPi = new PropertyInfo[1];
                // Columns are walked by index and each column name is looked up as a Region
                // property, so any alias in the SELECT must equal a property name for that value
                // to be copied.
                int propertysCount = dt.Columns.Count;

                for (int i = 0; i < dt.Rows.Count; i++)
                {

                    Northwind.Model.Region model = new Northwind.Model.Region();
                    for (int j = 0; j < propertysCount; j++)
                    {
                                                                        PropertyInfo propSet = model.GetType().GetProperty(dt.Columns[j].ColumnName, bindingAttr);

                            if (propSet != null)
                            {
                                // DBNull cells are skipped, so the property keeps its default
                                // value instead of being assigned DBNull.
                                if (dt.Rows[i][j] != System.DBNull.Value)
                                {
                                        propSet.SetValue(model, dt.Rows[i][j], null);
                                }
                            }
                    } //循环字段
                    list.Add(model);
                } //循环行

            } //datatable不为null

            return list;
        }
        /// <param name="top">top</param>
        /// <param name="selector">选择列</param>
        /// <param name="conditionSQL">条件字符串,直接用sql，不要加where,参考：[Id]=1 and [Name]=abc</param>
        /// <param name="orderSQL">排序字符串</param>
        /// <returns>DataTable</returns>
        public DataTable GetTableUseSQL(int top, string selector, string conditionSQL, string orderSQL)
        {
            // Returns raw rows rather than entities. A null, empty or "*" selector selects every
            // column, and any other value is inserted verbatim; e.g. top 3 with "RegionID" gives
            // SELECT  TOP 3 RegionID FROM Region.
            StringBuilder strSql = new StringBuilder("SELECT ");
            if (top > 0) strSql.AppendFormat(" TOP {0} ", top);
            if (string.IsNullOrEmpty(selector) || selector == "*")
                strSql.Append("*");
            else
                strSql.Append(selector);
            strSql.AppendFormat(" FROM {0}", TableName);
            if (!string.IsNullOrEmpty(conditionSQL)) strSql.AppendFormat(" WHERE {0}", conditionSQL);
            if (!string.IsNullOrEmpty(orderSQL)) strSql.AppendFormat(" ORDER BY {0}", orderSQL);

            return DBUtil.GetDataTable(strSql.ToString());

        }


        /// <summary>
        /// 根据条件和排序-分页获取实体的集合。
        /// 同时返回总数
        /// </summary>
        /// <param name="pageSize">每页大小</param>
        /// <param name="pageIndex">0为第一页</param>
        /// <param name="conditionLinq">查询条件</param>
        /// <param name="isAsc">是否升序</param>
        /// <param name="propertyName">排序字段</param>
        /// <param name="total">总数</param>
        /// <returns>list</returns>
        public IList<Northwind.Model.Region> GetPage(int pageSize, int pageIndex, string conditionLinq, bool isAsc, string propertyName, out int total)
        {
            using (NorthwindContext dbContext = new NorthwindContext())
            {
                total = 0;
                // Out-of-range input is normalised rather than rejected: a pageSize below 1
                // becomes 10, a negative page becomes 0, and an empty sort property becomes
                // RegionID.
                if (pageSize < 1) pageSize = 10;
                if (pageIndex < 0) pageIndex = 0;
                if (string.IsNullOrEmpty(propertyName)) propertyName = "RegionID";

                IQueryable<Northwind.Model.Region> query = dbContext.Regions;

                if (string.IsNullOrEmpty(conditionLinq))
                {
                    // EF requires an ordered query before Skip, so ordering is always applied.
                    // Count runs on the filtered query, so total covers every matching row, not
                    // just this page.
                    query = isAsc ? query.OrderBy(propertyName + " ASC") : query.OrderBy(propertyName + " DESC");
                    total = query.Count();
                }
                else
                {
                    query = isAsc ? query.Where(conditionLinq).OrderBy(propertyName + " ASC") : query.Where(conditionLinq).OrderBy(propertyName + " DESC");
                    total = query.Count();
                }

                // Example: pageSize 10 and pageIndex 2 skip 20 rows and return rows 21 to 30 of
                // the ordered set.
                IList<Northwind.Model.Region> list = query.Skip(pageSize * pageIndex).Take(pageSize).ToList();

                return list;
            }

        }
        /// <summary>
        /// 根据SQL的条件和排序-分页获取实体的集合。
        /// 同时返回总数
        /// </summary>
        /// <param name="pageSize">每页大小</param>
        /// <param name="pageIndex">0为第一页</param>
        /// <param name="conditionSQL">条件,直接用sql，不要加where,参考：[name]='abc' and [id]=123</param>
        /// <param name="isAsc">是否升序</param>
        /// <param name="sortField">排序字段</param>
        /// <param name="total">总数</param>
        /// <returns>list</returns>
        public Hashtable GetPages(int pageSize, int pageIndex, string conditionSQL, bool isAsc, string sortField, int total, bool bStatistics = false)
        {
            StringBuilder strSql = new StringBuilder();
			strSql.Append("SELECT ");
			strSql.Append(" [me].[RegionID]");
            strSql.Append(",[me].[RegionDescription]");
			strSql.Append(" FROM [Region] AS [me] ");
			string strSql_Read = strSql.ToString();

            // The count statement shares the FROM and WHERE of the read statement, so the total
            // matches the rows being paged.
            string strSql_Total = "Select Count(*) FROM [Region] AS [me] ";

            if (!string.IsNullOrEmpty(conditionSQL))
            {
                strSql_Read = strSql_Read + " WHERE " + conditionSQL;
                strSql_Total = strSql_Total + " WHERE " + conditionSQL;
            }
            string sortTypeStr = "";
            if (!string.IsNullOrEmpty(sortField))
            {
                // sortField is a bare column expression; descending order appends " desc", e.g.
                // "[RegionID] desc".
                sortTypeStr = " ORDER BY " + sortField;
                if (!isAsc)
                    sortTypeStr += " desc";
            }
            Hashtable htPage = new Hashtable();
            IList<Hashtable> list = new List<Hashtable>();
            // The COUNT query runs only on the first page or when the caller passes total 0; later
            // pages reuse the caller's total. E.g. pageIndex 3 with total 57 skips counting and
            // reports 57. Statistics are merged only on this branch.
            if (pageIndex == 0 || (pageIndex != 0 && total == 0))
            {
                list = DBUtil.GetPages(pageSize, pageIndex, strSql_Read, strSql_Total, sortTypeStr, out total);
                //统计某列
                if (bStatistics)
                {
                    Hashtable htStatistics = this.GetStatistics(conditionSQL);
                    foreach (DictionaryEntry item in htStatistics)
                    {
                        // Statistics entries are copied to the top level of the result before data
                        // and total are written, so those two keys always hold the page and the
                        // count.
                        htPage[item.Key.ToString()] = item.Value;
                    }
                }

            }
            else
            {
                list = DBUtil.GetPages(pageSize, pageIndex, strSql_Read, sortTypeStr);
            }



            // The result holds "data", a list of Hashtable rows from DBUtil, and "total", an int.
            htPage["data"] = list;
            htPage["total"] = total;
            return htPage;
        }

        private Hashtable GetStatistics(string conditionSQL)
        {
            Hashtable ht = new Hashtable();

            return ht;
        }
        #endregion
        #region 添加、修改、删除


        public bool Insert(Northwind.Model.Region model)
        {
            if (model == null)
            {
                strLastErr = "要保存的对象为null";
                return false;
            }
            using (NorthwindContext dbContext = new NorthwindContext())
            {
                dbContext.Regions.Add(model);
                try
                {
                    // SaveChanges returns the number of rows written, so inserting one Region
                    // gives 1 and true.
                    return dbContext.SaveChanges() > 0;
                }
                catch (DbEntityValidationException ex)
                {
                    // Only the first validation error of the first failing entity is reported.
                    System.Data.Entity.Validation.DbValidationError valErr = ex.EntityValidationErrors.First().ValidationErrors.First();
                    strLastErr = "属性" + valErr.PropertyName + "错误：" + valErr.ErrorMessage;

                    // The error is logged directly because SetLastError would replace this
                    // composed message with the exception's base message.
                    LogHelper.CreateLog(this.strLastErr, this.ToString(), "Insert()");
                    return false;
                }
                catch (Exception ex)
                {
                    this.SetLastError(ex);
                    return false;
                }
            }

        }

        /// <summary>
        /// 保存对象
        /// </summary>
        public bool Update(Northwind.Model.Region model)
        {
            if (model == null)
            {
                strLastErr = "要保存的对象为null";
                return false;
            }

            using (NorthwindContext dbContext = new NorthwindContext())
            {
                try
                {
                    // The tracked modelOld is the entity that gets saved, so UpdateDifferent must
                    // apply the changes to it. If nothing differs, SaveChanges returns 0 and
                    // Update returns false.
                    var modelOld = dbContext.Regions.Find(model.RegionID);
                    string[] updatedFields = DataValidator.UpdateDifferent<Northwind.Model.Region>(modelOld, model);

                    int iRet = dbContext.SaveChanges();
                    return iRet > 0;
                }
                catch (DbEntityValidationException ex)
                {
                    System.Data.Entity.Validation.DbValidationError valErr = ex.EntityValidationErrors.First().ValidationErrors.First();
                    strLastErr = "属性" + valErr.PropertyName + "错误：" + valErr.ErrorMessage;

                    LogHelper.CreateLog(this.strLastErr, this.ToString(), "Update()");
                    return false;
                }
                catch (Exception ex)
                {
                    this.SetLastError(ex);
                    return false;
                }
            }
        }
        /// <summary>
        /// Updates only the named properties of a detached model, without reading the row first.
        /// Each name in SetKes that is not listed in FilterKeys is written, and empty names are
        /// skipped.
        /// </summary>
        public bool UpdateForm(Northwind.Model.Region model, string[] SetKes = null, string[] FilterKeys = null)
        {
            if (model == null)
            {
                strLastErr = "要保存的对象为null";
                return false;
            }
            if (SetKes == null || (SetKes != null && SetKes.Length == 0))
            {
                strLastErr = "没有指订要修改的属性名称集合";
                return false;
            }

            using (NorthwindContext dbContext = new NorthwindContext())
            {
                try
                {

                    var entry = dbContext.Entry(model);
                    // Setting Unchanged attaches the model by its key, so only the properties
                    // flagged below appear in the UPDATE. A name that is not a Region property
                    // makes entry.Property throw, and that exception is handled by the general
                    // catch.
                    entry.State = EntityState.Unchanged;
                    for (int i = 0; i < SetKes.Length; i++)
                    {
                        if (!string.IsNullOrEmpty(SetKes[i]))
                        {
                            if (FilterKeys != null && FilterKeys.Contains(SetKes[i]))
                            {
                            }
                            else
                            {
                                entry.Property(SetKes[i]).IsModified = true;
                            }
                        }
                    }


                    // If every name was filtered out, nothing is marked modified, SaveChanges
                    // returns 0 and the call returns false.
                    int iRet = dbContext.SaveChanges();
                    return iRet > 0;
                }
                catch (DbEntityValidationException ex)
                {
                    System.Data.Entity.Validation.DbValidationError valErr = ex.EntityValidationErrors.First().ValidationErrors.First();
                    strLastErr = "属性" + valErr.PropertyName + "错误：" + valErr.ErrorMessage;

                    LogHelper.CreateLog(this.strLastErr, this.ToString(), "UpdateForm()");
                    return false;
                }
                catch (Exception ex)
                {
                    this.SetLastError(ex);
                    return false;
                }
            }
        }
        ///<summary>
        /// 根据多个主键的值，删除一个或多个对象，成功返回true。
        /// 失败返回false消息通过GetLastError()属性返回
        ///</summary>
        ///<param name="Keys">主键的值,多个以逗号分隔</param>
        ///<returns>是否成功</returns>   
        public bool Delete(string Keys, string CompanyCode = null, string OpMaker = null)
        {
            if (string.IsNullOrEmpty(Keys))
            {
                strLastErr = "参数为空值";
                return false;
            }
            using (NorthwindContext dbContext = new NorthwindContext())
            {
                bool bRet = false; int keyVal;

                if (Keys.IndexOf(",") < 0)
                {
                    // A key without a comma is converted directly. A non-numeric value makes
                    // Convert.ToInt32 throw here, outside the try, so the exception reaches the
                    // caller.
                    keyVal = Convert.ToInt32(Keys);
                    var model = dbContext.Regions.Find(keyVal);

                    if (model != null)
                    {
                        dbContext.Regions.Remove(model);
                        bRet = true;
                    }
                    else
                    {
                        strLastErr = string.Format("没有找到RegionID={0}记录", Keys);
                    }

                }
                else
                {
                    // Empty entries are dropped, so "1,,3" deletes 1 and 3. Keys that are not
                    // found are skipped without a message, and bRet becomes true once at least one
                    // key is found.
                    string[] arrKeys = Keys.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

                    for (int i = arrKeys.Length - 1; i >= 0; i--)
                    {
                        keyVal = Convert.ToInt32(arrKeys[i]);
                        var model = dbContext.Regions.Find(keyVal);

                        if (model != null)
                        {
                            dbContext.Regions.Remove(model);
                            if (!bRet) bRet = true;
                        }
                    }
                }
                // When nothing was found, SaveChanges is not called. The single-key path has
                // already set a message; the list path leaves strLastErr unchanged.
                if (bRet)
                {

                    try
                    {
                        return dbContext.SaveChanges() > 0;
                    }
                    catch (Exception ex)
                    {
                        this.SetLastError(ex);
                        return false;
                    }

                }
                return false;
            }
        }
        /// <summary>
        /// 根据多个主键的值，删除一个或多个对象，成功返回true,失败返回false消息通过GetLastError()属性文件集合files返回
        ///</summary>
        ///<param name="Keys">主键的值,多个以逗号分隔</param>
        ///<returns>是否成功</returns> 
        public bool Delete(string Keys,out IList<string> files, string OpMaker = null)
        {
            // files is always returned as an empty list, and the outcome is exactly that of
            // Delete(Keys).
            files = new List<string>(); 

            return Delete(Keys);
        }
        #endregion

        #region 事务

        /// <summary>
        /// 根据主键更新or插入。
        /// 如果主键为:GUID时，要判断其Guid属性，若为空则插入，不为空更新；
        /// 如主键为:代码，自增量时，判断KeyVal属性为0时，主键为0或记录不存在则插入,否则更新；
        /// </summary>
        public bool Save(Northwind.Model.Region model)
        {
            if (model == null) return false;

                                    // A RegionID of 0, or a key not in the table, means insert;
                                    // otherwise update. GetOne opens its own context, so the check
                                    // and the write are separate round trips, and a miss also sets
                                    // strLastErr.
                                    if (model.RegionID == 0 || GetOne(model.RegionID) == null)
            {
                return Insert(model);
            }
            else
            {
                return Update(model);
            }
        }
        /// <summary>
        /// 
        /// 根据指定的实体集合Insert or Update. Model.Id为0则插入，不为0则更新
        /// </summary>
        public bool Save(IList<Northwind.Model.Region> models)
        {
            if (models == null || models.Count == 0)
            {
                strLastErr = "要保存的对象为null或者数量为0";
                return false;
            }

            using (NorthwindContext dbContext = new NorthwindContext())
            {
                int iNum = 0;
                // Each model's _state picks the operation: the text "null" or "added" inserts,
                // "modified" marks every column modified, and "removed" deletes by key. Any other
                // value, a null reference included, is ignored and not counted.
                for (int i = models.Count - 1; i >= 0; i--)
                {
                    Northwind.Model.Region model = models[i];
                    if (model._state == "null" 
                        || model._state == "added"
                        )
                    {
                        dbContext.Regions.Add(model);
                        iNum++;
                    }
                    else if (model._state == "modified")
                    {
                        dbContext.Entry<Northwind.Model.Region>(model).State = System.Data.Entity.EntityState.Modified;
                        iNum++;
                    }
                    else if (model._state == "removed")
                    {
                        // Remove needs a tracked entity, so the model is attached first; only its
                        // key has to be set.
                        dbContext.Regions.Remove(dbContext.Regions.Attach(model));
                        iNum++;
                    }

                }
                try
                {
                    if (iNum > 0)
                    {
                        // All queued changes go through one SaveChanges, so they are committed or
                        // rolled back together.
                        int iRet = dbContext.SaveChanges();
                        // Because every _state is reset, saving the same list again finds nothing
                        // to do and returns false with the no-data message.
                        foreach (var m in models) m._state = null; //保存成功后清空_state
                        return iRet > 0;
                    }
                    else
                    {
                        strLastErr = "没有需要更新的数据";
                        return false;
                    }
                }
                catch (Exception ex)
                {
                    this.SetLastError(ex);
                    return false;
                }
            }
        }

        #endregion
    }
}
