/*
 * Provides data access for Shippers records: reads go through Entity Framework with a lambda, a
 * dynamic LINQ string or raw SQL run by DBUtil, and writes go through Entity Framework change
 * tracking. Each public method creates its own NorthwindContext and disposes it before returning,
 * so entities that are returned or passed in are detached between calls. Failures come back as
 * false, null or an empty result, with the message stored in strLastErr, and SetLastError also
 * sends it to LogHelper. strLastErr is the only state kept across calls, and successful calls
 * never reset it.
 */
using System;
using Northwind.Model;
using Northwind.IDAL;
using System.Collections;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Linq.Dynamic.Core;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.Validation;
using System.Text;
using System.Collections.Generic;
using Northwind.DAL.Common;
using System.Reflection;
namespace Northwind.DAL
{

    public class ShippersDAL : IShippers
    {
        #region 公共

        /// <summary>
        /// Used only by GetTableUseSQL, which adds this name without an alias.
        /// </summary>
        private const string TableName = "Shippers"; //表名
        /// <summary>
        /// GetTableUseSQL uses this column list when the caller's selector is empty or "*".
        /// </summary>
        private const string TableFields = "ShipperID,CompanyName,Phone";//定义所有字段,逗号隔开

        /// <summary>
        /// 返回错误信息
        /// </summary>
        private string strLastErr = "";
        public ShippersDAL()
        {

        }
        /// <summary>
        /// 获取最后一次错误
        /// </summary>
        /// <returns></returns>
        public string GetLastError()
        {
            // Holds the message from the most recent failure on this instance; a later successful
            // call leaves it unchanged, so it is only meaningful right after a call returned false
            // or null.
            return strLastErr;
        }

        /// <summary>
        /// 记录一个错误日志，并且返回给strLastErr。
        /// </summary>
        /// <param name="ex"></param>
        /// <param name="methodName"></param>
        /// <param name="companyCode"></param>
        private void SetLastError(Exception ex, string methodName = "", string companyCode = "")
        {
            // GetBaseException walks the InnerException chain to its innermost exception, so the
            // stored message is the root cause rather than an Entity Framework wrapper.
            Exception ext = ex.GetBaseException();
            if (ext != null)
                strLastErr = ext.Message;
            else
                strLastErr = ex.Message;
            // this.ToString() is not overridden here, so it yields the type's full name, which
            // identifies this class in the log.
            LogHelper.CreateLog(strLastErr, this.ToString(), methodName, companyCode, "oa");

        }

        #endregion

        #region 查询

        /// <summary>
        /// 获取一条记录
        /// </summary>
        /// <param name="ShipperID"></param>
        /// <returns></returns>
        public Shippers GetOne(int ShipperID, string state = "all")
        {

            // The context is new, so Find always queries the database by primary key; a missing
            // row returns null and leaves a message for GetLastError.
            using (NorthwindContext context = new NorthwindContext())
            {
                Shippers model = null;

                model = context.Shipperss.Find(ShipperID);
                if (model == null)
                {
                    strLastErr = string.Format("没有找到ShipperID={0}记录", ShipperID);
                }

                return model;

            }
        }
        public IList<Model.Shippers> GetList(string conditionLinq)
        {

            using (NorthwindContext context = new NorthwindContext())
            {
                if (!string.IsNullOrEmpty(conditionLinq))
                {
                    // Where(string) comes from System.Linq.Dynamic.Core and parses the text
                    // against Shippers properties, e.g. "ShipperID > 1"; ToList runs the query
                    // before the context is disposed.
                    return context.Shipperss.Where(conditionLinq).ToList();
                }
                else
                {
                    return context.Shipperss.ToList();

                }
            }
        }
        public IList<Shippers> GetList(int top, string selector, string conditionLinq, string order)
        {
            using (NorthwindContext context = new NorthwindContext())
            {
                // The filter, then the sort, then Take are composed in that order, so top counts
                // rows after sorting.
                IQueryable<Shippers> list = context.Shipperss;
                if (!string.IsNullOrEmpty(conditionLinq))
                    list = list.Where(conditionLinq);
                if (!string.IsNullOrEmpty(order))
                    list = list.OrderBy(order);
                if (top > 0)
                    list = list.Take(top);

                // Dynamic Select builds a projection type from selector text such as
                // "new(ShipperID, CompanyName)"; the rows are then copied back into Shippers
                // objects.
                IQueryable query = list.Select(selector);
                IList<Shippers> models = new List<Shippers>();
                PropertyInfo[] _p = new PropertyInfo[1];
                int pCount = 0;
                // Enumeration runs the query inside the using block, while the context is still
                // open.
                foreach (object m in query)
                {
                    Shippers model = new Shippers();
                    // Every row shares one projection type, so its public properties are read
                    // once, from the first row, and reused for the rest.
                    if (pCount == 0)
                    {
                        _p = m.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public);
                        pCount = _p.Length;
                    }

                    for (int i = 0; i < pCount; i++)
                    {
                        // Each projected value is copied into the Shippers property of the same
                        // name; names with no match are skipped, and unprojected properties keep
                        // their defaults.
                        PropertyInfo pi = model.GetType().GetProperty(_p[i].Name, BindingFlags.Instance | BindingFlags.Public);
                        if (pi != null)
                            pi.SetValue(model, _p[i].GetValue(m, null), null);
                    }



                    models.Add(model);
                }

                return models;


            }
        }
        public IList<Shippers> GetList(Expression<Func<Shippers, bool>> whereLambda)
        {
            using (NorthwindContext context = new NorthwindContext())
            {
                // The lambda is translated to SQL by Entity Framework; ToList materialises the
                // rows before disposal.
                return context.Shipperss.Where(whereLambda).ToList();
            }
        }
        public IList<Shippers> GetList<S>(int top, Expression<Func<Shippers, bool>> whereLambda, Expression<Func<Shippers, S>> orderLambda, bool isAsc = false)
        {
            using (NorthwindContext context = new NorthwindContext())
            {
                // Values below 1 become 1, so top = 0 returns at most one row rather than all of
                // them.
                if (top < 1)
                    top = 1;
                if (isAsc == true)
                {
                    return context.Shipperss.Where(whereLambda).OrderBy<Shippers, S>(orderLambda).Take(top).ToList();
                }
                else
                {
                    return context.Shipperss.Where(whereLambda).OrderByDescending<Shippers, S>(orderLambda).Take(top).ToList();
                }
            }
        }

        /// <summary>
        ///   根据自定义条件获取记录,返回泛型
        /// </summary>
        /// <param name="conditionSQL">SQL条件语句,不带where</param>
        /// <param name="orderSQL">SQL排序语句，不带order by</param>
        /// <param name="top">获取前多少条记录</param>
        /// <returns></returns>
        public IList<Shippers> GetListUseSQL(string conditionSQL, string orderSQL = null, int top = 0)
        {
             // Builds "SELECT [TOP n] [me].[ShipperID],[me].[CompanyName],[me].[Phone] FROM
             // [Shippers] AS [me]", so conditionSQL and orderSQL are appended as given and can
             // refer to the [me] alias; e.g. top 5 with condition "[me].[ShipperID] > 1" adds "
             // TOP 5 " and " WHERE [me].[ShipperID] > 1".
             StringBuilder str = new StringBuilder();
            str.Append("SELECT ");
			if (top > 0)
				str.AppendFormat(" TOP {0} ",top);
				
            str.Append(" [me].[ShipperID]");
            str.Append(",[me].[CompanyName]");
            str.Append(",[me].[Phone]");
            str.Append(" FROM [Shippers] AS [me] ");
            if (!string.IsNullOrEmpty(conditionSQL))
                str.AppendFormat(" WHERE {0}", conditionSQL);
            if (!string.IsNullOrEmpty(orderSQL))
                str.AppendFormat(" ORDER BY {0}", orderSQL);

			string mySQL = str.ToString();
            DataTable dt = DBUtil.GetDataTable(mySQL);
            IList<Shippers> models = new List<Shippers>();
            // A null table or one with no rows both produce an empty list, never null.
            if (dt != null && dt.Rows.Count > 0)
            {
                PropertyInfo[] pi = new PropertyInfo[1];
                int fCount = dt.Columns.Count;
                for (int jj = 0, mainCount = dt.Rows.Count; jj < mainCount; jj++)
                {
                    Shippers model = new Shippers();
                    for (int kk = 0; kk < fCount; kk++)
                    {
                        // Columns are matched to Shippers properties by exact name; a column with
                        // no matching property is ignored, and DBNull cells leave the property at
                        // its default.
                        PropertyInfo p = model.GetType().GetProperty(dt.Columns[kk].ColumnName, BindingFlags.Instance | BindingFlags.Public);
                        if (p != null)
                        {
                            if (dt.Rows[jj][kk] != DBNull.Value)
                            {
                                p.SetValue(model, dt.Rows[jj][kk], null);
                            }
                        }
                    }
                    models.Add(model);
                }
            }
            return models;
        }
        public DataTable GetTableUseSQL(int top, string selector, string conditionSQL, string orderSQL)
        {
            // Unlike GetListUseSQL, the table is not aliased, so conditions use plain column
            // names; e.g. top 3, selector null and condition "ShipperID>1" give "SELECT  TOP 3
            // ShipperID,CompanyName,Phone FROM Shippers WHERE ShipperID>1".
            StringBuilder strSql = new StringBuilder("SELECT ");
			if (top > 0)
				strSql.AppendFormat(" TOP {0} ",top);
			
			if (string.IsNullOrEmpty(selector) || selector == "*")
                strSql.Append(TableFields);
            else
                strSql.Append(selector);

            strSql.AppendFormat(" FROM {0}", TableName);

            if (!string.IsNullOrEmpty(conditionSQL))
                strSql.AppendFormat(" WHERE {0}", conditionSQL);

            if (!string.IsNullOrEmpty(orderSQL))
                strSql.AppendFormat(" ORDER BY {0}", orderSQL);


            // Returns whatever DBUtil.GetDataTable returns, with no mapping to Shippers.
            return DBUtil.GetDataTable(strSql.ToString());
        }
        /// <summary>
        /// 获取分页记录集
        /// </summary>
        /// <param name="pageSize">每页数量</param>
        /// <param name="pageIndex">当前页面索引,从零开始</param>
        /// <param name="conditionLinq">条件表达式</param>
        /// <param name="isAsc">排序方向,true,false</param>
        /// <param name="total">返回满足条件的记录总数</param> 
        /// <param name="propertyName">排序使用的属性名称</param> 
        /// <returns></returns>
        public IList<Shippers> GetPage(int pageSize, int pageIndex, string conditionLinq, bool isAsc, string propertyName, out int total)
        {
            using (NorthwindContext context = new NorthwindContext())
            {
                // Invalid inputs are replaced with defaults: page size 10, page index 0, sort on
                // ShipperID.
                total = 0;
                if (pageSize < 1)
                    pageSize = 10;
                if (pageIndex < 0)
                    pageIndex = 0;
                if (string.IsNullOrEmpty(propertyName))
                    propertyName = "ShipperID";
                IQueryable<Shippers> allmodels;
                if (string.IsNullOrEmpty(conditionLinq))
                {
                    // Dynamic OrderBy takes "Property ASC|DESC" text; the query must be ordered
                    // before Skip, because Entity Framework refuses Skip on an unordered query.
                    allmodels = isAsc ? context.Shipperss.OrderBy(propertyName + " ASC") : context.Shipperss.OrderBy(propertyName + " DESC");
                    // Count runs as its own query over the filtered set, before paging, so total
                    // is the full match count and not the page size.
                    total = allmodels.Count();
                }
                else
                {
                    allmodels = isAsc ? context.Shipperss.Where(conditionLinq).OrderBy(propertyName + " ASC") : context.Shipperss.Where(conditionLinq).OrderBy(propertyName + " DESC");
                    total = allmodels.Count();
                }

                // Skips pageSize * pageIndex rows; e.g. pageSize 10 and pageIndex 2 skip 20 rows
                // and return rows 21 to 30.
                IList<Shippers> models = allmodels.Skip(pageSize * (pageIndex)).Take(pageSize).ToList();
                return models;

            }
        }

        /// <summary>
        /// 返回分页数据及统计情况
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="conditionSQL"></param>
        /// <param name="isAsc"></param>
        /// <param name="sortField"></param>
        /// <param name="total"></param>
        /// <param name="bStatistics"></param>
        /// <returns>类型：Hashtable；</returns>
        public Hashtable GetPages(int pageSize, int pageIndex, string conditionSQL, bool isAsc, string sortField, int total, bool bStatistics = false)
        {
            StringBuilder str = new StringBuilder();
            str.Append("SELECT ");
			str.Append(" [me].[ShipperID]");
            str.Append(",[me].[CompanyName]");
            str.Append(",[me].[Phone]");
            str.Append(" FROM [Shippers] AS [me] ");
			
            string mySql = str.ToString();

            // The count query uses the same FROM and alias as the data query, so one conditionSQL
            // fits both.
            string myCountSql = "Select Count(*) FROM [Shippers] AS [me] ";

            if (!string.IsNullOrEmpty(conditionSQL))
            {
                mySql += " WHERE " + conditionSQL;
                myCountSql += " WHERE " + conditionSQL;
            }

            string myOrderSQL = "";
            if (!string.IsNullOrEmpty(sortField))
            {

                // Direction is applied only when a sort field is given; ascending adds no keyword,
                // while descending adds " desc".
                myOrderSQL = " ORDER BY " + sortField;
                if (!isAsc)
                    myOrderSQL += " desc";
            }

            Hashtable table = new Hashtable();
            IList<Hashtable> models = new List<Hashtable>();
            // The overload with the count SQL runs only on the first page or when the caller has
            // no total; it outputs total. On later pages the caller's total is reused and no count
            // query runs, e.g. page 0 returns total 57, and the page 3 call passes 57 back.
            if (pageIndex == 0 || total == 0)
            {

                models = DBUtil.GetPages(pageSize, pageIndex, mySql, myCountSql, myOrderSQL, out total);
                if (bStatistics)
                {
                    // Statistics are merged only on the counting path, and their keys go in before
                    // "data" and "total", so those two entries always take precedence.
                    Hashtable tempStatistics = GetStatistics(conditionSQL);
                    foreach (DictionaryEntry tt in tempStatistics)
                    {
                        table[tt.Key.ToString()] = tt.Value;
                    }
                }
            }
            else
            {
                models = DBUtil.GetPages(pageSize, pageIndex, mySql, myOrderSQL);
            }

            // The result always has "data" (a list of row Hashtables from DBUtil) and "total".
            table["data"] = models;
            table["total"] = total;
            return table;
        }

        /// <summary>
        ///  统计返回
        /// </summary>
        /// <param name="conditionSQL"></param>
        /// <returns></returns>
        private Hashtable GetStatistics(string conditionSQL)
        {
            Hashtable ht = new Hashtable();
            return ht;
        }
        #endregion

        #region 保存
        /// <summary>
        /// 插入
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool Insert(Model.Shippers model)
        {
            if (model == null)
            {
                strLastErr = "要保存的对象为null";
                return false;
            }
            // A fresh context per call; the finally block disposes it on every path, including
            // early returns from inside the try.
            NorthwindContext context = new NorthwindContext();
            try
            {
                context.Shipperss.Add(model);
				
				
                try
                {
                    // SaveChanges returns the number of state entries written, so one added row
                    // gives 1 and true.
                    return context.SaveChanges() > 0;
                }
                catch (DbEntityValidationException ex)
                {
                    // Only the first error of the first invalid entity is reported, as
                    // "属性<name>错误：<message>".
                    DbValidationError vv = ex.EntityValidationErrors.First().ValidationErrors.First();
                    strLastErr = "属性" + vv.PropertyName + "错误：" + vv.ErrorMessage;
                    LogHelper.CreateLog(strLastErr, this.ToString(), "Insert()", "", "oa");
                    return false;
                }
                catch (Exception ex)
                {
                    SetLastError(ex);
                    return false;
                }
            }
            finally
            {
                if (context != null) context.Dispose();
            }
        }
		
        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool Update(Model.Shippers model)
        {
            if (model == null)
            {
                strLastErr = "要保存的对象为null";
                return false;
            }
            NorthwindContext context = new NorthwindContext();
            try
            {
                // Find loads the current row into this context; DataValidator.UpdateDifferent is
                // given that row and the caller's model, and SaveChanges then writes whatever
                // changes the tracked row carries. If it carries none, SaveChanges returns 0 and
                // the method returns false.
                Shippers origin = context.Shipperss.Find(model.ShipperID);
                string[] updatedFields = DataValidator.UpdateDifferent<Shippers>(origin, model);
                return context.SaveChanges() > 0;
            }
            catch (DbEntityValidationException ex)
            {
                DbValidationError vv = ex.EntityValidationErrors.First().ValidationErrors.First();
                strLastErr = "属性" + vv.PropertyName + "错误：" + vv.ErrorMessage;
                LogHelper.CreateLog(strLastErr, this.ToString(), "Update()", "", "oa");
                return false;
            }
            catch (Exception ex)
            {
                SetLastError(ex);
                return false;
            }
            finally
            {
                if (context != null) context.Dispose();
            }
        }		

        /// <summary>
        /// UpdateForm 修改给定字段
        /// </summary>
        /// <param name="model"></param>
        /// <param name="SetKes">指定要作用的字段集合</param>
        /// <param name="FilterKeys">指定要过滤的字段集合</param>
        /// <returns></returns>
        public bool UpdateForm(Model.Shippers model, string[] SetKes = null, string[] FilterKeys = null)
        {
            if (model == null)
            {
                strLastErr = "要保存的对象为null";
                return false;
            }
            // An empty or null key list fails at once, because with nothing marked modified there
            // is nothing to write.
            if (SetKes == null || (SetKes != null && SetKes.Length == 0))
            {
                strLastErr = "没有指订要修改的属性名称集合";
                return false;
            }
            NorthwindContext context = new NorthwindContext();
            try
            {
                // Entry attaches the detached model. Setting it Unchanged and then marking only
                // the chosen properties as Modified makes the UPDATE write just those columns,
                // keyed by the model's ShipperID.
                DbEntityEntry<Shippers> entry = context.Entry(model);
                entry.State = EntityState.Unchanged;
                for (int kk = 0; kk < SetKes.Length; kk++)
                {
                    if (!string.IsNullOrEmpty(SetKes[kk]))
                    {
                        // FilterKeys override SetKes; e.g. SetKes {"CompanyName","Phone"} with
                        // FilterKeys {"Phone"} updates only CompanyName. A name that is not a
                        // Shippers property makes Property throw, and the general catch records
                        // it.
                        if (FilterKeys != null && FilterKeys.Contains(SetKes[kk]))
                            continue;
                        else
                            entry.Property(SetKes[kk]).IsModified = true;
                    }
                }
                return context.SaveChanges() > 0;
            }
            catch (DbEntityValidationException ex)
            {
                DbValidationError vv = ex.EntityValidationErrors.First().ValidationErrors.First();
                strLastErr = "属性" + vv.PropertyName + "错误：" + vv.ErrorMessage;
                LogHelper.CreateLog(strLastErr, this.ToString(), "UpdateForm()", "", "oa");
                return false;
            }
            catch (Exception ex)
            {
                SetLastError(ex);
                return false;
            }
            finally
            {
                if (context != null) context.Dispose();
            }
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="Keys">要删除的ShipperID,多个用逗号隔开</param>
        /// <returns></returns>
        public bool Delete(string Keys, string CompanyCode = null, string OpMaker = null)
        {
            if (string.IsNullOrEmpty(Keys))
            {
                strLastErr = "参数为空值";
                return false;
            }

            NorthwindContext context = new NorthwindContext();
            try
            {
                bool flag = false;
                Shippers model;
                // A key list with no comma is treated as a single id; Convert.ToInt32 errors here
                // are not caught by this method and reach the caller, because the outer try has
                // only a finally.
                if (Keys.IndexOf(",") < 0)
                {
                    int key = Convert.ToInt32(Keys);

                    model = context.Shipperss.Find(key);
                    if (model != null)
                    {
                        context.Shipperss.Remove(model);
                        flag = true;

                    }
                    else
                    {
                        // Only the single-key path records a not-found message; in the multi-key
                        // path missing ids are skipped silently.
                        strLastErr = string.Format("没有找到ShipperID={0}记录", Keys);
                    }
                }
                else
                {
                    // Empty entries are dropped, so "3,,5" yields ids 3 and 5; all found rows are
                    // removed in one SaveChanges.
                    string[] arrKeys = Keys.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    for (int i = arrKeys.Length - 1; i >= 0; i--)
                    {
                        int key = Convert.ToInt32(arrKeys[i]);

                        model = context.Shipperss.Find(key);
                        if (model != null)
                        {
                            context.Shipperss.Remove(model);
                            if (!flag)
                                flag = true;

                        }
                    }

                }
                // When no row was found, the method returns false without saving.
                if (flag)
                {
                    try
                    {
                        return context.SaveChanges() > 0;
                    }
                    catch (Exception ex)
                    {
                        SetLastError(ex);
                        return false;
                    }
                }
                else
                    return false;

            }
            finally
            {
                if (context != null) context.Dispose();
            }
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="Keys">要删除的ShipperID,多个用逗号隔开</param>
        /// <param name="files">删除文件名集合</param>
        /// <returns></returns>
        public bool Delete(string Keys, out IList<string> files, string OpMaker = null)
        {
            // files is always an empty list; the call passes only Keys, so CompanyCode and OpMaker
            // reach the other overload as null.
            files = new List<string>();
            return Delete(Keys);

        }
 
        /// <summary>
        /// 有可能是更新，也有可能是插入
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool Save(Model.Shippers model)
        {

            if (model == null)
                return false;
            // A ShipperID of 0 is taken to mean a new record; any other value is routed to Update,
            // which looks the row up by that id.
            if (model.ShipperID == 0)
            {
                //插入
                return Insert(model);
            }
            else
            {

                //更新
                return Update(model);

            }
        }

        public bool Save(IList<Shippers> models)
        {
			if (models == null || models.Count == 0)
			{
				strLastErr = "要保存的对象为null或者数量为0";
				return false;
            }
            NorthwindContext context = new NorthwindContext();
            try
            {
                int cc = 0;
                Shippers s;
                for (int i = models.Count - 1; i >= 0; i--)
                {
                    s = models[i];
                    // _state is compared with the string "null", not a null reference, so an item
                    // whose _state is actually null matches no branch and is skipped, as is any
                    // other unknown value.
                    if (s._state == "null" || s._state == "added")
                    {
                        context.Shipperss.Add(s);
                        cc++;
                    }
                    else if (s._state == "modified")
                    {
                        // Marking the whole entity Modified attaches it and writes every column,
                        // unlike UpdateForm's chosen columns.
                        context.Entry(s).State = EntityState.Modified;
                        cc++;
                    }
                    else if (s._state == "removed")
                    {
                        // Attach returns the attached entity, and Remove then marks it Deleted, so
                        // a removed item needs only its key set.
                        context.Shipperss.Remove(context.Shipperss.Attach(s));
                        cc++;
                    }

                }

                try
                {
                    if (cc > 0)
                    {
                        // All queued inserts, updates and deletes go to the database in one
                        // SaveChanges call.
                        bool saved = context.SaveChanges() > 0;
                        // The reset is reached only if SaveChanges did not throw, and it clears
                        // _state on every item, including ones that were skipped; after a failure
                        // the states are kept as they were.
                        foreach (var m in models) m._state = null; //保存成功后清空_state
                        return saved;
                    }
                    // Reached when no item had a recognised _state, so nothing was queued.
                    strLastErr = "没有需要更新的数据";
                    return false;
                }
                catch (Exception ex)
                {
                    SetLastError(ex);
                    return false;
                }
            }
            finally
            {
                if (context != null) context.Dispose();
            }

        }
        #endregion
    }
}
