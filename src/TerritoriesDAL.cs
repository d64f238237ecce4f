/*
 * Reads and writes the Territories table through an Entity Framework NorthwindContext, sending
 * some queries as raw SQL through DBUtil. Every method opens its own short-lived context. Entities
 * passed in are therefore detached: they are either attached (UpdateForm, batch Save) or matched
 * to a freshly loaded row (Update). Filters and sort orders come in three forms: dynamic LINQ
 * strings, lambda expressions, and raw SQL fragments appended to fixed SELECT text. Failures are
 * not thrown; methods return false or null and leave a message in an instance field that
 * GetLastError returns. Save(model) looks the key up first to choose between Insert and Update.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using System.ComponentModel.DataAnnotations;
using System.Data.Entity.Validation;
using System.Reflection;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;

using Northwind.IDAL;
using System.Linq.Expressions;
using System.Linq.Dynamic.Core;
using System.Collections;

using Northwind.Model;
using System.Data;
using Northwind.DAL.Common;
using System.Data.SqlClient;

namespace Northwind.DAL
{
    /// <summary>
    /// 数据访问层
    /// </summary>
    public class TerritoriesDAL : ITerritories
    {
        #region 数据库连接语词
        /// <summary>
        /// Used only by GetTableUseSQL; the other SQL builders name the table and its columns
        /// inline.
        /// </summary>
        private const string TableName = "Territories";
        private const string TableFields = "TerritoryID,TerritoryDescription,RegionID";

        #endregion

        /// <summary>
        /// Last error for this instance. It is written on failures and on some lookups that find
        /// nothing, but it is never cleared on success, so it may describe an earlier call.
        /// </summary>
        string strLastErr = "";
        public TerritoriesDAL()
        {

        }


        #region 最后的错误，及Debugger输出
        /// <summary>
        /// 返回DAL层最后的错误信息
        /// </summary>
        /// <returns></returns>
        public string GetLastError()
        {
            return strLastErr;
        }
        /// <summary>
        /// 设置并记录错误日志
        /// </summary>
        /// <param name="ex"></param>
        /// <param name="methodName"></param>
        /// <param name="companyCode"></param>
        private void SetLastError(Exception ex, string methodName = "", string companyCode = "")
        {
            // GetBaseException walks to the innermost exception, so a database error wrapped by EF
            // is reported with the SqlException's own text.
            Exception inner = ex.GetBaseException();
            strLastErr = inner != null ? inner.Message : ex.Message;

            // this.ToString() gives the type name, because the class does not override it.
            // methodName and companyCode are empty when callers omit them.
            LogHelper.CreateLog(strLastErr, this.ToString(), methodName, companyCode);
        }

        #endregion


        #region 查询操作
        /// <summary>
        /// 查询，返回EntityObject对象
        /// </summary>
        /// <param name="TerritoryID">TerritoryID</param>
        /// <returns></returns>
        public Northwind.Model.Territories GetOne(string TerritoryID, string state = "all")
        {
            using (NorthwindContext ctx = new NorthwindContext())
            {
                Northwind.Model.Territories model = null;

                // Find looks up by primary key and checks entities the context already tracks
                // before querying. With a fresh context, that always means one query.
                model = ctx.Territoriess.Find(TerritoryID);
                if (model == null)
                {
                    // When no row matches, the method returns null and sets this message.
                    // Save(model) relies on that null to choose Insert.
                    strLastErr = string.Format("没有找到TerritoryID={0}记录", TerritoryID);
                }

                return model;
            }
        }
        /// <summary>
        /// 查询数据，返回数据集合
        /// </summary>
        /// <param name="conditionLinq">linq组合后的过滤条件，这里一般服务器端调用。如：（name != null and male == true）</param>
        /// <returns></returns>
        public IList<Northwind.Model.Territories> GetList(string conditionLinq)
        {
            using (NorthwindContext ctx = new NorthwindContext())
            {
                // The condition is dynamic LINQ text, such as "RegionID == 2 and
                // TerritoryDescription != null". System.Linq.Dynamic.Core parses it against
                // Territories properties and EF translates it to SQL. An empty string returns the
                // whole table.
                if (!string.IsNullOrEmpty(conditionLinq))
                {
                    return ctx.Territoriess.Where(conditionLinq).ToList();
                }
                return ctx.Territoriess.ToList();
            }
        }
        /// <summary>
        /// 查询数据，返回数据集合
        /// </summary>
        /// <param name="top">Take 条数，0为返回所有数据</param>
        /// <param name="conditionLinq">linq组合后的过滤条件，这里一般服务器端调用。如：（name != null and male == true）</param>
        /// <returns></returns>
        public IList<Northwind.Model.Territories> GetList(int top, string selector, string conditionLinq, string order)
        {
            using (NorthwindContext ctx = new NorthwindContext())
            {
                // Filter, order and Take are applied in that order before the projection, so top
                // counts rows after sorting. order is dynamic LINQ text such as "RegionID desc".
                IQueryable<Northwind.Model.Territories> temp = string.IsNullOrEmpty(conditionLinq) ? ctx.Territoriess : ctx.Territoriess.Where(conditionLinq);
                if (!string.IsNullOrEmpty(order))
                {
                    temp = temp.OrderBy(order);
                }
                if (top > 0)
                {
                    temp = temp.Take(top);
                }
                //查询返回指定列属性[20160204]
                var query = temp.Select(selector);
                // The projection yields dynamically created types, for example from selector
                // "new(TerritoryID, RegionID)". Each result is therefore copied into a new
                // Territories by matching property names.
                IList<Northwind.Model.Territories> retVal = new List<Northwind.Model.Territories>();
                PropertyInfo[] properties = new PropertyInfo[] { };
                int countNum = 0;
                foreach (var item in query)
                {

                    var ls = new Northwind.Model.Territories();
                    // Property metadata is read once, from the first item, because every item in
                    // the projection has the same type.
                    if (countNum == 0)
                    {
                        properties = item.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public);
                        countNum = properties.Length;
                    }

                    for (int i = 0; i < countNum; i++)
                    {
                        System.Reflection.PropertyInfo proper = ls.GetType().GetProperty(properties[i].Name, BindingFlags.Public | BindingFlags.Instance);
                        // A projected property with no matching Territories property is skipped.
                        // Territories properties that are not in selector keep their default
                        // values.
                        if (proper != null)
                            proper.SetValue(ls, properties[i].GetValue(item, null), null);

                    }

                    retVal.Add(ls);
                }
                return retVal;
            }
        }
        /// <summary>
        /// 查询数据，返回数据集合
        /// </summary>
        /// <param name="whereLambda">Expression<Func<Northwind.Model.Territories, bool>>类型的lambda查询条件表达式，如：n => n.Name != null</param>
        /// <returns></returns>
        public IList<Northwind.Model.Territories> GetList(Expression<Func<Northwind.Model.Territories, bool>> whereLambda)
        {
            using (NorthwindContext ctx = new NorthwindContext())
            {
                // EF translates the expression to SQL, so it may use only members and methods that
                // EF can translate.
                return ctx.Territoriess.Where(whereLambda).ToList();
            }
        }
        /// <summary>
        /// 查询数据，返回数据集合
        /// </summary>
        /// <param name="orderLambda">OrderBy排序的lambda表达式，如：n=> n.Code</param>
        /// <param name="isAsc">是否正序排序，true为正序，否则为倒序</param>
        /// <returns></returns>
        public IList<Northwind.Model.Territories> GetList<S>(int top, Expression<Func<Northwind.Model.Territories, bool>> whereLambda, Expression<Func<Northwind.Model.Territories, S>> orderLambda, bool isAsc = false)
        {
            using (NorthwindContext ctx = new NorthwindContext())
            {
                // A top below 1 becomes 1, so this overload always applies a limit. In the string
                // overloads, by contrast, 0 means all rows.
                if (top < 1)
                    top = 1;
                if (isAsc)
                {
                    return ctx.Territoriess.Where(whereLambda).OrderBy(orderLambda).Take(top).ToList();
                }
                // isAsc defaults to false, so the order is descending when the argument is
                // omitted.
                return ctx.Territoriess.Where(whereLambda).OrderByDescending(orderLambda).Take(top).ToList();
            }
        }
        /// <summary>
        /// 查询数据，返回数据集合
        /// </summary>
        /// <param name="top">Take 条数，0为返回所有数据</param>
        /// <param name="conditionSQL">Where sql 条件语句 如：id<>0 and Name!=null</param>
        /// <param name="orderSQL">Order by sql 排序语句[如：grade asc, id desc]</param>
        /// <returns></returns>
        public IList<Northwind.Model.Territories> GetListUseSQL( string conditionSQL, string orderSQL = null, int top = 0)
        {
            // conditionSQL and orderSQL are appended as raw T-SQL. The table is aliased [me], so
            // they may name columns bare or as [me].[Column].
            System.Text.StringBuilder sbSql = new System.Text.StringBuilder();
            sbSql.Append("SELECT ");
            if (top > 0)
                sbSql.AppendFormat(" TOP {0} ", top);
            sbSql.Append(" [me].[TerritoryID]");
            sbSql.Append(",[me].[TerritoryDescription]");
            sbSql.Append(",[me].[RegionID]");
            sbSql.Append(" FROM [Territories] AS [me] ");
            if (!string.IsNullOrEmpty(conditionSQL))
                sbSql.AppendFormat(" WHERE {0}", conditionSQL);
            if (!string.IsNullOrEmpty(orderSQL))
                sbSql.AppendFormat(" ORDER BY {0}", orderSQL);

            string strSQL = sbSql.ToString();
            // Runs through DBUtil on its own connection, so this query is outside any EF context.
            DataTable dt = DBUtil.GetDataTable(strSQL, null);
            IList<Northwind.Model.Territories> models = new List<Northwind.Model.Territories>();
            if (dt != null && dt.Rows.Count > 0)
            {
                PropertyInfo[] properties = new PropertyInfo[]{
                };
                // j holds the column count, which is the same for all rows. Each column fills the
                // Territories property of the same name, if one exists.
                for (int j = dt.Columns.Count, i = 0; i < dt.Rows.Count; i++)
                {
                    var ls = new Northwind.Model.Territories();
                    for (int h = 0; h < j; h++)
                    {
                        PropertyInfo proper = ls.GetType().GetProperty(dt.Columns[h].ColumnName, BindingFlags.Public | BindingFlags.Instance);
                        if (proper == null)
                            continue;
                        // A DBNull cell is skipped, so that property keeps the value the
                        // Territories constructor gives it.
                        if (dt.Rows[i][h] == System.DBNull.Value)
                            continue;//如果要保存为空值，请先更改EF设置
                        // No conversion is done here, so the column's CLR type must match the
                        // property type for SetValue to succeed.
                        proper.SetValue(ls, dt.Rows[i][h], null);
                    }
                    models.Add(ls);
                }
            }

            return models;
        }
        /// <summary>
        /// 查询数据，返回数据集合
        /// 仅支持SQL形式的简单查询
        /// 查询返回DataTable类型，你需要手动循环赋值给实体类
        /// </summary>
        /// <param name="top">Take 条数，0为返回所有数据</param>
        /// <param name="selector">指定查询出来的列,如果为空，或者*，表示返回所有</param>
        /// <param name="conditionSQL">Where sql 条件语句 如：id<>0 and Name!=null</param>
        /// <param name="orderSQL">Order by sql 排序语句[如：grade asc, id desc]</param>
        /// <returns></returns>
        public DataTable GetTableUseSQL(int top,string selector,string conditionSQL, string orderSQL)
        {
            System.Text.StringBuilder sbSql = new System.Text.StringBuilder("SELECT ");
            if (top > 0)
                sbSql.AppendFormat(" TOP {0} ", top);
            // selector is a raw column list; an empty value or "*" selects every column.
            if (string.IsNullOrEmpty(selector) || selector == "*")
                sbSql.Append("*");
            else
                sbSql.Append(selector);
            // Here the table has no alias, so conditionSQL and orderSQL must use bare column names
            // rather than [me] prefixes.
            sbSql.AppendFormat(" FROM {0}", TableName);
            if (!string.IsNullOrEmpty(conditionSQL))
                sbSql.AppendFormat(" WHERE {0}", conditionSQL);
            if (!string.IsNullOrEmpty(orderSQL))
                sbSql.AppendFormat(" ORDER BY {0}", orderSQL);

            return DBUtil.GetDataTable(sbSql.ToString(), null);
        }

        #endregion

        #region 分页查询
        /// <summary>
        /// 分页查询
        /// </summary>
        /// <param name="pageSize">一页多少条</param>
        /// <param name="pageIndex">页索引</param>
        /// <param name="conditionLinq">搜索条件</param>
        /// <param name="isAsc">是否正序排序</param>
        /// <param name="propertyName">用作排序的属性名</param>
        /// <param name="total">返回总记录数</param>
        /// <returns></returns>
        public IList<Northwind.Model.Territories> GetPage(int pageSize, int pageIndex, string conditionLinq, bool isAsc, string propertyName, out int total)
        {
            using (NorthwindContext ctx = new NorthwindContext())
            {
                total = 0;
                // Bad arguments are corrected rather than rejected: a pageSize below 1 becomes 10,
                // a negative pageIndex becomes 0, and an empty propertyName sorts by TerritoryID.
                if (pageSize < 1)
                    pageSize = 10;
                if (pageIndex < 0)
                    pageIndex = 0;
                if (string.IsNullOrEmpty(propertyName))
                    propertyName = "TerritoryID";

                IQueryable<Northwind.Model.Territories> list;

                if (string.IsNullOrEmpty(conditionLinq))
                {
                    // An ordering is always applied because EF requires a sorted query before
                    // Skip. Dynamic LINQ parses propertyName with ASC or DESC appended.
                    list = isAsc ?
                        ctx.Territoriess.OrderBy(propertyName + " ASC") :
                        ctx.Territoriess.OrderBy(propertyName + " DESC");
                    // Count runs as its own query over the filtered set, before paging, so total
                    // is the full number of matches.
                    total = list.Count();
                }
                else
                {
                    list = isAsc ?
                        ctx.Territoriess.Where(conditionLinq).OrderBy(propertyName + " ASC") :
                        ctx.Territoriess.Where(conditionLinq).OrderBy(propertyName + " DESC");
                    total = list.Count();


                }

                // pageIndex is zero-based: pageSize 10 with pageIndex 2 skips 20 rows and returns
                // rows 21 to 30.
                IList<Northwind.Model.Territories> sublist = list.Skip(pageSize * pageIndex).Take(pageSize).ToList();


                return sublist;

            }

        }
        /// <summary>
        /// 分页查询
        /// </summary>
        /// <param name="pageSize">一页多少条</param>
        /// <param name="pageIndex">页索引[0开始]</param>
        /// <param name="conditionSQL">搜索条件</param>
        /// <param name="isAsc">是否正序排序</param>
        /// <param name="sortField">用作排序的属性名</param>
        /// <param name="total">返回总记录数[为0或者pageIndex为0时返回统计参数，否则再次统计total</param>
        /// <param name="bStatistics">是否生成统计项</param>
        /// <returns></returns>
        public Hashtable GetPages(int pageSize, int pageIndex, string conditionSQL, bool isAsc, string sortField, int total,bool bStatistics = false)
        {
            // Builds a fixed SELECT and a matching COUNT, both aliased [me]. The same conditionSQL
            // goes into both, so total and data describe the same rows.
            System.Text.StringBuilder sbSql = new System.Text.StringBuilder();
            sbSql.Append("SELECT ");
            sbSql.Append(" [me].[TerritoryID]");
            sbSql.Append(",[me].[TerritoryDescription]");
            sbSql.Append(",[me].[RegionID]");
            sbSql.Append(" FROM [Territories] AS [me] ");
            string strSelectSQL = sbSql.ToString();

            string strCountSQL = "Select Count(*) FROM [Territories] AS [me] ";

            if (!string.IsNullOrEmpty(conditionSQL))
            {
                strSelectSQL += " WHERE " + conditionSQL;
                strCountSQL += " WHERE " + conditionSQL;
            }
            string strOrder = "";
            // strOrder is passed to DBUtil.GetPages, which places it inside ROW_NUMBER()
            // OVER(...), so it carries the whole ORDER BY clause. "desc" is appended when isAsc is
            // false, giving for example " ORDER BY RegionID desc".
            if (!string.IsNullOrEmpty(sortField))
            {
                strOrder = " ORDER BY " + sortField;
                if (!isAsc)
                    strOrder += " desc";
            }
            
            //返回统计结果
            Hashtable result = new Hashtable();
            IList<Hashtable> list = new List<Hashtable>();
            // The count query runs only for the first page or when the caller has no total yet. On
            // later pages the caller's total is returned unchanged. Example: pageIndex 0 returns
            // total 83; a later call with pageIndex 3 and total 83 skips the count and returns 83
            // again.
            if (pageIndex == 0 || total == 0)
            {
                // pageIndex is zero-based here; DBUtil.GetPages converts it to one-based itself.
                list = DBUtil.GetPages(pageSize, pageIndex, strSelectSQL, strCountSQL, strOrder, out total);
                if (bStatistics)
                {
                    Hashtable statistics = GetStatistics(conditionSQL);
                    // Statistics entries are copied before "data" and "total" are set, so a
                    // statistics entry with either name is overwritten.
                    foreach (DictionaryEntry entry in statistics)
                    {
                       result[entry.Key.ToString()] = entry.Value;
                    }
                }
            }
            else
            {
                list = DBUtil.GetPages(pageSize, pageIndex, strSelectSQL, strOrder);
            }
            // Each row in "data" is a Hashtable of column values, and it also includes DBUtil's
            // __RowNumber key.
            result["data"] = list;
            result["total"] = total;
            return result;
        }

        /// <summary>
        /// 生成统计项
        /// </summary>
        /// <param name="conditionSQL">搜索条件</param>
        /// <returns></returns>
        private Hashtable GetStatistics(string conditionSQL)
        {
            // Returns a new, empty Hashtable, so with bStatistics true the result still holds only
            // data and total.
            Hashtable statistics = new Hashtable();
            return statistics;
        }

        #endregion

        #region 插入，修改，删除操作
        /// <summary>
        /// 插入数据
        /// </summary>
        /// <param name="model">Northwind.Model.Territories类型实体</param>
        /// <returns></returns>
        public bool Insert(Northwind.Model.Territories model)
        {
            if (model == null)
            {
                strLastErr = "要保存的对象为null";
                return false;
            }
            using (NorthwindContext myCtx = new NorthwindContext())
            {
                // Add marks the entity as Added; nothing reaches the database until SaveChanges
                // runs.
                myCtx.Territoriess.Add(model); //附加到上下文，等待被保存
                try
                {
                    // SaveChanges returns the number of entities written, so a successful insert
                    // of one entity gives true.
                    return myCtx.SaveChanges() > 0;
                }
                catch (DbEntityValidationException e)
                {
                    // Only the first validation error of the first invalid entity is reported. It
                    // is formatted with the property name and message and logged under "Insert()".
                    var firstError = e.EntityValidationErrors.First().ValidationErrors.First();
                    //这是第一个出现的错误 
                    strLastErr = "属性" + firstError.PropertyName + "错误：" + firstError.ErrorMessage;
                    LogHelper.CreateLog(strLastErr, this.ToString(), "Insert()");
                    return false;
                }
                catch (Exception eee)
                {
                    // Any other failure, such as a key conflict raised by the database, goes
                    // through SetLastError, which records and logs the innermost message.
                    SetLastError(eee);
                    return false;
                }

            }
        }
        /// <summary>
        /// 更新一个对象(默认全属性更新)
        /// </summary>
        /// <param name="model">Northwind.Model.Territories类型实体</param>
        /// <returns></returns>
        public bool Update(Northwind.Model.Territories model)
        {
            if (model == null)
            {
                strLastErr = "要保存的对象为null";
                return false;
            }
            using (NorthwindContext myCtx = new NorthwindContext())
            {
                try
                {
                    // model comes from outside this context and is not attached, so only changes
                    // made to the tracked tmpData are saved. If no row has the key, tmpData is
                    // null and is passed on as is.
                    Northwind.Model.Territories tmpData = myCtx.Territoriess.Find(model.TerritoryID);
                    string[] updatedProperties = DataValidator.UpdateDifferent<Northwind.Model.Territories>(tmpData, model);
                    // When no tracked value changed, nothing is written and SaveChanges returns 0.
                    // Update then reports false even though the row already matches.
                    return myCtx.SaveChanges() > 0;
                }
                catch (DbEntityValidationException e)
                {
                    var firstError = e.EntityValidationErrors.First().ValidationErrors.First();
                    //这是第一个出现的错误 
                    strLastErr = "属性" + firstError.PropertyName + "错误：" + firstError.ErrorMessage;
                    LogHelper.CreateLog(strLastErr, this.ToString(), "Update()");
                    return false;
                }
                catch (Exception eee)
                {
                    SetLastError(eee);
                    return false;
                }
            }
        }
        /// <summary>
        /// 只更新指定字段
        /// </summary>
        /// <param name="model">实体对象</param>
        /// <param name="SetKes">需要更新的字段名</param>
        /// <param name="FilterKeys">过滤掉不需要更新的字段</param>
        /// <returns></returns>
        public bool UpdateForm(Northwind.Model.Territories model, string[] SetKes = null, string[] FilterKeys = null)
        {
            if (model == null)
            {
                strLastErr = "要保存的对象为null";
                return false;
            }
            //仅修改了部分字段
            if (SetKes == null || SetKes.Length == 0)
            {
                // Unlike Update, this method needs an explicit property list and has no fallback
                // that updates all columns.
                strLastErr = "没有指订要修改的属性名称集合";
                return false;
            }

            using (NorthwindContext context = new NorthwindContext())
            {
                try
                {
                    // Attaching as Unchanged and then flagging single properties makes EF issue an
                    // UPDATE of only those columns, keyed by model.TerritoryID, without reading
                    // the row first.
                    DbEntityEntry<Northwind.Model.Territories> entry = context.Entry<Northwind.Model.Territories>(model);
                    entry.State = System.Data.Entity.EntityState.Unchanged; //仅修改指定属性
                    //为每个属性，设置更改跟踪
                    for (int i = 0; i < SetKes.Length; i++)
                    {
                        if (!string.IsNullOrEmpty(SetKes[i]))
                        {
                            // FilterKeys takes priority over SetKes. Example: SetKes
                            // {"TerritoryDescription","RegionID"} with FilterKeys {"RegionID"}
                            // updates only TerritoryDescription. Name matching is case-sensitive.
                            if (FilterKeys != null && FilterKeys.Contains(SetKes[i]))
                                continue;
                            // A name that is not a Territories property makes entry.Property
                            // throw, and the general catch below handles it.
                            entry.Property(SetKes[i]).IsModified = true;
                        }
                    }

                    // If every name was empty or filtered out, no column is modified, SaveChanges
                    // returns 0, and the result is false.
                    return context.SaveChanges() > 0;
                }
                catch (DbEntityValidationException e)
                {
                    var firstError = e.EntityValidationErrors.First().ValidationErrors.First();
                    //这是第一个出现的错误 
                    strLastErr = "属性" + firstError.PropertyName + "错误：" + firstError.ErrorMessage;
                    LogHelper.CreateLog(strLastErr, this.ToString(), "UpdateForm()");

                    return false;
                }
                catch (Exception eee)
                {
                    SetLastError(eee);
                    return false;
                }
            }
        }
        /// <summary>
        /// 批量删除
        /// </summary>
        /// <param name="Keys">主键集合，以逗号分隔</param>
        /// <param name="CompanyCode">公司编号</param>
        /// <param name="OpMaker">操作人</param>
        /// <returns></returns>
        public bool Delete(string Keys, string CompanyCode = null, string OpMaker = null)
        {
            if (string.IsNullOrEmpty(Keys))
            {
                strLastErr = "参数为空值";
                return false;
            }
            //将Keys拆分为集合
            using (NorthwindContext myCtx = new NorthwindContext())
            {
                bool isOk = false;
                string TerritoryID;

                Northwind.Model.Territories tmp;

                // A key with no comma is treated as a single ID, and a miss is reported in
                // strLastErr. Misses inside a comma list are skipped silently.
                if (Keys.IndexOf(",") < 0)
                {
                    TerritoryID = Keys;
                    tmp = myCtx.Territoriess.Find(TerritoryID);
                    if (tmp != null)
                    {
                        myCtx.Territoriess.Remove(tmp);                         //执行删除动作
                        isOk = true;
                    }
                    else
                    {
                        strLastErr = string.Format("没有找到TerritoryID={0}记录", Keys);
                    }
                }
                else
                {
                    // Keys are split on commas without trimming, so "a, b" looks up " b". Each
                    // Find is its own query. Example: "1,2,9" with 9 missing removes two rows and
                    // still returns true.
                    string[] P_TerritoryIDs = Keys.Split(',');
                    for (int i = P_TerritoryIDs.Length - 1; i >= 0; i--)
                    {
                        TerritoryID = P_TerritoryIDs[i];

                        tmp = myCtx.Territoriess.Find(TerritoryID);
                        if (tmp != null)
                        {
                            myCtx.Territoriess.Remove(tmp);
                            if (!isOk)
                                isOk = true;
                        }
                    }
                }
                // All removals are written in one SaveChanges, so either every found row is
                // deleted or, on failure, none are.
                if (isOk)
                {
                    try
                    {
                        return myCtx.SaveChanges() > 0;
                    }
                    catch (Exception eee)
                    {
                        SetLastError(eee);
                        return false;
                    }

                }
                else return false;
            }
        }
        /// <summary>
        /// 批量删除
        /// </summary>
        /// <param name="Keys">主键集合，以逗号分隔</param>
        /// <param name="files">生成的文件名集合，用于被调用处删除</param>
        /// <param name="OpMaker">操作人</param>
        /// <returns></returns>
        public bool Delete(string Keys, out IList<string> files, string OpMaker = null)
        {
            // files is always an empty list here. The call delegates to Delete without a company
            // code or operator.
            files = new List<string>();
            return Delete(Keys, null, null);
        }
        #endregion

        #region 一些数据统一入库的方法

        /// <summary>
        /// 保存一个对象
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool Save(Northwind.Model.Territories model)
        {
            if (model == null)
                return false;
            // An empty TerritoryID, or a key that is not found, leads to Insert. GetOne sets
            // strLastErr on that miss, so the message can remain after a successful insert.
            if (model.TerritoryID == "" || GetOne(model.TerritoryID) == null)
            {
                return Insert(model);
            }
            else return Update(model);
        }
        /// <summary>
        /// 批量保存
        /// </summary>
        /// <param name="models"></param>
        /// <returns></returns>
        public bool Save(IList<Northwind.Model.Territories> models)
        {
            if (models == null || models.Count == 0)
            {
                strLastErr = "要保存的对象为null或者数量为0";
                return false;
            }
            using (NorthwindContext ctx = new NorthwindContext())
            {
                int count = 0;
                Northwind.Model.Territories item;

                // Items are handled from last to first, and the _state text decides the action;
                // the literal string "null" counts as added. A real null or any other text matches
                // no branch, and that item is skipped.
                for (int i = models.Count - 1; i >= 0; i--)
                {
                    item = models[i];
                    if (item._state == "null" || item._state == "added")
                    {
                        ctx.Territoriess.Add(item);
                        count++;
                    }
                    else if (item._state == "modified")
                    {
                        // Marking the item Modified attaches it and updates every column, unlike
                        // UpdateForm.
                        ctx.Entry<Northwind.Model.Territories>(item).State = System.Data.Entity.EntityState.Modified;
                        count++;
                    }
                    else if (item._state == "removed")
                    {
                        // Attach brings the detached item into the context so Remove can mark it
                        // Deleted. This issues a DELETE by key without loading the row.
                        ctx.Territoriess.Remove(ctx.Territoriess.Attach(item));
                        count++;
                    }
                }
                try
                {
                    if (count > 0)
                    {
                        // All adds, updates and deletes go out in one SaveChanges, which EF runs
                        // in a single transaction.
                        bool saved = ctx.SaveChanges() > 0;
                        // After a successful save, every item's _state is cleared, including items
                        // that were skipped. If an exception is thrown, the states are left
                        // unchanged.
                        foreach (var m in models) m._state = null; //保存成功后清空_state
                        return saved;
                    }
                    // count stays 0 when no item had a recognised state, and in that case nothing
                    // is sent to the database.
                    strLastErr = "没有需要更新的数据";
                    return false;
                }
                catch (Exception eee)
                {
                    SetLastError(eee);
                    return false;
                }
            }

        }
        #endregion

    }
}
