/*
 * Reads and writes rows of the Orders table through the Entity Framework context NorthwindContext,
 * and through raw T-SQL handed to DAL.Common.DBUtil. Each method creates and disposes its own
 * context, so returned entities are detached, and Insert, Update and Save each save in a separate
 * context. Queries take dynamic LINQ strings (System.Linq.Dynamic.Core), typed expressions or SQL
 * text that is concatenated into the statement. Writes do not throw from inside their try blocks:
 * they return false and leave a message in strLastErr, which callers read through GetLastError.
 * Save sends one entity to Insert or Update by its key, and sends a list to Add, Modified or
 * Remove by each item's _state.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Text;
using System.Linq.Expressions;
using System.Linq.Dynamic.Core;
using System.Reflection;
using System.Collections;
using Northwind.Model;

namespace Northwind.DAL
{
    /// <summary>
	/// OrdersDAL数据访问接口的实现类
	/// </summary>
    public class OrdersDAL : Northwind.IDAL.IOrders
    {
        #region 构造方法 以及公开接口方法实现
        /// <summary>
        /// TableName and TableFields are used only by GetTableUseSQL, when its selector is empty or
        /// "*".
        /// </summary>
        const string TableName = "Orders";
        const string TableFields = "OrderID,CustomerID,EmployeeID,OrderDate,RequiredDate,ShippedDate,ShipVia,Freight,ShipName,ShipAddress,ShipCity,ShipRegion,ShipPostalCode,ShipCountry"; //表的所有列

        public OrdersDAL()
        {
        }
        /// <summary>
        /// 最后错误信息
        /// </summary>
        private string strLastErr = "";
        /// <summary>
        /// 获取最后一次出错的原因描述
        /// </summary>
        /// <returns></returns>
        public string GetLastError()
        {
            return strLastErr;
        }
        /// <summary>
        /// 设置最后一个错误信息,为用户看的更友好，如果有需要转义的，则需要在应用层重写该函数
        /// </summary>
        /// <param name="ex"></param>
        private void SetLastError(Exception ex, string methodName = "", string companyCode = "")
        {
            // GetBaseException walks to the innermost exception, so a database error wrapped by
            // Entity Framework reports the database's own message rather than the generic wrapper
            // text.
            Exception root = ex.GetBaseException();
            if (root == null) strLastErr = ex.Message;
            else strLastErr = root.Message;
            DAL.Common.LogHelper.CreateLog(strLastErr, this.ToString(), methodName, companyCode);
        }
        /// <summary>
        /// 根据主键查询，查询实体若为Null，则样本中所记录的异常情况为：1，根本就没有主键是这个值的记录；2，其它情况的异常
        /// </summary>
        public Orders GetOne(int OrderID, string state = "all")
        {
            using (NorthwindContext db = new NorthwindContext())
            {
                Orders model = null;
                // Find first looks in the context's tracked entities, but this context is brand
                // new, so the lookup always queries the database by primary key and yields null
                // when no row matches.
                model = db.Orderss.Find(OrderID);
                if (model == null)
                {
                    // A null result and this message together signal "not found"; other failures
                    // propagate as exceptions because nothing here is caught.
                    strLastErr = string.Format("没有找到OrderID={0}记录", OrderID);
                }
                return model;
            }
        }
        #region 原始查询
        /// <summary>
        /// 查询 根据动态查询的LINQ条件,未指定任何查询条件或者查询没有适合的数据，则返回一个空集合，而不是为Null
        /// </summary>
        /// <param name="conditionLinq">查询条件</param>
        /// <returns></returns>
        public IList<Orders> GetList(string conditionLinq)
        {
            using (NorthwindContext db = new NorthwindContext())
            {
                // The condition is dynamic LINQ text, e.g. "CustomerID == \"ALFKI\" && Freight >
                // 10", translated to SQL by EF; an empty or null condition returns the whole
                // table.
                if (!string.IsNullOrEmpty(conditionLinq))
                {
                    return db.Orderss.Where(conditionLinq).ToList<Orders>();
                }
                else
                {
                    return db.Orderss.ToList<Orders>();
                }
            }
        }
        public IList<Orders> GetList(int top, string selector, string conditionLinq, string order)
        {
            using (NorthwindContext db = new NorthwindContext())
            {
                // The pipeline is filter, then order, then Take; order is dynamic LINQ text such
                // as "OrderDate desc", and top of zero or less means no row limit.
                IQueryable<Orders> queryResult = string.IsNullOrEmpty(conditionLinq) ? db.Orderss : db.Orderss.Where(conditionLinq);
                if (!string.IsNullOrEmpty(order)) queryResult = queryResult.OrderBy(order);
                if (top > 0) queryResult = queryResult.Take(top);
                // The selector is a dynamic projection such as "new (OrderID, Freight)", so each
                // row is an anonymous runtime type that has to be copied back into Orders by
                // property name.
                IQueryable query = queryResult.Select(selector);
                IList<Orders> list = new List<Orders>();
                PropertyInfo[] properties = new PropertyInfo[1];
                int count = 0;
                foreach (var item in query)//假设多行
                {
                    Orders one = new Orders();
                    // Every row of one projection has the same runtime type, so the properties are
                    // read once from the first row, and count also serves as the "already read"
                    // flag.
                    if (count == 0)//只映射一次
                    {
                        properties = item.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public);
                        count = properties.Length;
                    }
                    //遍历属性进行赋值
                    for (int i = 0; i < count; i++)
                    {
                        // Only projected names that also exist on Orders are copied; with "new
                        // (OrderID, Freight as Cost)" Cost is ignored and every unprojected
                        // property keeps its default value.
                        PropertyInfo p = one.GetType().GetProperty(properties[i].Name, BindingFlags.Instance | BindingFlags.Public);
                        if (p != null) p.SetValue(one, properties[i].GetValue(item, null), null);
                    }
                    list.Add(one);
                }
                return list;
            }
        }
        public IList<Orders> GetList(Expression<Func<Orders, bool>> whereLambda)
        {
            using (NorthwindContext db = new NorthwindContext())
            {
                // The expression is translated to SQL by EF, so it may only use members EF can
                // translate.
                return db.Orderss.Where(whereLambda).ToList<Orders>();
            }
        }
        public IList<Orders> GetList<S>(int top, Expression<Func<Orders, bool>> whereLambda, Expression<Func<Orders, S>> orderLambda, bool isAsc = false)
        {
            using (NorthwindContext db = new NorthwindContext())
            {
                // Unlike the string overload, top is clamped to at least 1, so top = 0 returns a
                // single row, not all rows.
                if (top < 1) top = 1;
                if (isAsc)
                {
                    //lambda表达式 排序
                    return db.Orderss.Where(whereLambda).OrderBy(orderLambda).Take(top).ToList<Orders>();
                }
                else
                {
                    //lambda表达式 排序
                    return db.Orderss.Where(whereLambda).OrderByDescending(orderLambda).Take(top).ToList<Orders>();

                }
            }
        }
        /// <summary>
        /// SQL写在代码中，采用Ado.net方式查询
        /// </summary>
        public IList<Orders> GetListUseSQL(string conditionSQL, string orderSQL = null, int top = 0)
        {
            // Builds T-SQL with the fixed alias [me]; e.g. top 5, condition "[me].[Freight] > 10",
            // order "[me].[OrderDate]" gives "SELECT TOP 5 [me].[OrderID],… FROM [Orders] AS [me]
            // WHERE [me].[Freight] > 10 ORDER BY [me].[OrderDate]".
            StringBuilder strSql = new StringBuilder();
            strSql.Append("SELECT ");
            if (top > 0) strSql.AppendFormat(" TOP {0} ", top);
            strSql.Append(" [me].[OrderID]");
            strSql.Append(",[me].[CustomerID]");
            strSql.Append(",[me].[EmployeeID]");
            strSql.Append(",[me].[OrderDate]");
            strSql.Append(",[me].[RequiredDate]");
            strSql.Append(",[me].[ShippedDate]");
            strSql.Append(",[me].[ShipVia]");
            strSql.Append(",[me].[Freight]");
            strSql.Append(",[me].[ShipName]");
            strSql.Append(",[me].[ShipAddress]");
            strSql.Append(",[me].[ShipCity]");
            strSql.Append(",[me].[ShipRegion]");
            strSql.Append(",[me].[ShipPostalCode]");
            strSql.Append(",[me].[ShipCountry]");
            strSql.Append(" FROM [Orders] AS [me] ");
            if (!string.IsNullOrEmpty(conditionSQL))
                strSql.AppendFormat(" WHERE {0}", conditionSQL);
            if (!string.IsNullOrEmpty(orderSQL)) strSql.AppendFormat(" ORDER BY {0}", orderSQL);

            string strText = strSql.ToString();
            // A null or empty DataTable falls through to an empty list, never null.
            DataTable dt = DAL.Common.DBUtil.GetDataTable(strText);
            //转为实体集合
            IList<Orders> list = new List<Orders>();
            if (dt != null && dt.Rows.Count > 0)
            {
                PropertyInfo[] properties = new PropertyInfo[1];
                // The selected columns carry no aliases, so their names equal the Orders property
                // names and the lookup below finds each one.
                int count = dt.Columns.Count;
                int rowsCount = dt.Rows.Count;
                //遍历datatable  的rows
                for (int j = 0; j < rowsCount; j++)
                {
                    Orders one = new Orders();
                    //遍历属性进行赋值
                    for (int i = 0; i < count; i++)
                    {
                        PropertyInfo p = one.GetType().GetProperty(dt.Columns[i].ColumnName, BindingFlags.Instance | BindingFlags.Public);
                        if (p != null)
                        {
                            // DBNull cells are skipped so the property keeps its default; a
                            // non-null cell must have a CLR type assignable to the property, or
                            // SetValue throws.
                            if (dt.Rows[j][i] != DBNull.Value)
                            {
                                p.SetValue(one, dt.Rows[j][i], null);
                            }
                        }
                    }
                    list.Add(one);
                }
            }
            return list;
        }
        /// <summary>
        /// 查询表，返回datatable
        /// </summary>
        public DataTable GetTableUseSQL(int top, string selector, string conditionSQL, string orderSQL)
        {
            //生成查询语句，要防注入
            StringBuilder strSql = new StringBuilder("SELECT ");
            // Here the selector is a raw column list and the table has no [me] alias, so condition
            // or order text written for the [me] alias is not valid here.
            if (top > 0) strSql.AppendFormat(" TOP {0} ", top);
            if (string.IsNullOrEmpty(selector) || selector == "*")
                strSql.Append(TableFields);
            else
                strSql.Append(selector);
            strSql.AppendFormat(" FROM {0}", TableName);
            if (!string.IsNullOrEmpty(conditionSQL)) strSql.AppendFormat(" WHERE {0}", conditionSQL);

            if (!string.IsNullOrEmpty(orderSQL))
                strSql.AppendFormat(" ORDER BY {0}", orderSQL);
            return DAL.Common.DBUtil.GetDataTable(strSql.ToString());
        }
        /// <summary>
        /// 查询 是2007版本的Linq
        /// </summary>
        public IList<Orders> GetPage(int pageSize, int pageIndex, string conditionLinq, bool isAsc, string propertyName, out int total)
        {
            using (NorthwindContext db = new NorthwindContext())
            {
                total = 0;
                // Out-of-range inputs are normalised: page size 10, zero-based page index 0 and
                // sort property OrderID.
                if (pageSize < 1) pageSize = 10;
                if (pageIndex < 0) pageIndex = 0;
                if (string.IsNullOrEmpty(propertyName)) propertyName = "OrderID";
                IQueryable<Orders> queryResult;
                if (string.IsNullOrEmpty(conditionLinq))
                {
                    // Ordering is applied before Skip, which EF requires for paging, and it makes
                    // pages stable between calls.
                    queryResult = isAsc ? db.Orderss.OrderBy(propertyName + " ASC") : db.Orderss.OrderBy(propertyName + " DESC");
                    // The count runs on the filtered, ordered query before paging, so total is the
                    // full match count; e.g. 95 matches, pageSize 20 and pageIndex 2 give total 95
                    // and rows 41–60.
                    total = queryResult.Count();
                }
                else
                {
                    queryResult = isAsc ? db.Orderss.Where(conditionLinq).OrderBy(propertyName + " ASC") : db.Orderss.Where(conditionLinq).OrderBy(propertyName + " DESC");
                    total = queryResult.Count();
                }
                IList<Orders> list = queryResult.Skip(pageSize * pageIndex).Take(pageSize).ToList<Orders>();
                return list;
            }
        }
        /// <summary>
        /// 查询
        /// </summary>
        public Hashtable GetPages(int pageSize, int pageIndex, string conditionSQL, bool isAsc, string sortField, int total, bool bStatistics = false)
        {
            //生成查询语句，要防注入
            StringBuilder strField = new StringBuilder();
            strField.Append("SELECT ");
            strField.Append(" [me].[OrderID]");
            strField.Append(",[me].[CustomerID]");
            strField.Append(",[me].[EmployeeID]");
            strField.Append(",[me].[OrderDate]");
            strField.Append(",[me].[RequiredDate]");
            strField.Append(",[me].[ShippedDate]");
            strField.Append(",[me].[ShipVia]");
            strField.Append(",[me].[Freight]");
            strField.Append(",[me].[ShipName]");
            strField.Append(",[me].[ShipAddress]");
            strField.Append(",[me].[ShipCity]");
            strField.Append(",[me].[ShipRegion]");
            strField.Append(",[me].[ShipPostalCode]");
            strField.Append(",[me].[ShipCountry]");
            strField.Append(" FROM [Orders] AS [me] ");
            string strSql = strField.ToString();

            // The count statement reuses the same WHERE text but no ORDER BY, so both statements
            // see the same rows.
            string strCountSQL = "Select Count(*) FROM [Orders] AS [me] ";

            if (!string.IsNullOrEmpty(conditionSQL))
            {
                strSql = strSql + " WHERE " + conditionSQL;
                strCountSQL = strCountSQL + " WHERE " + conditionSQL;
            }
            string orderSQL = "";
            if (!string.IsNullOrEmpty(sortField))
            {
                orderSQL = " ORDER BY " + sortField;
                // Only the descending case adds a keyword; an empty sortField leaves orderSQL as
                // "" when it is passed to DBUtil.
                if (!isAsc) orderSQL += " desc";
            }
            Hashtable result = new Hashtable();
            IList<Hashtable> list = new List<Hashtable>();
            // The total is recounted only on the first page or when the caller passes 0; e.g.
            // pageIndex 3 with total 250 skips the count query and echoes 250 back.
            if (pageIndex == 0 || total == 0)
            {
                //查询总数
                list = DAL.Common.DBUtil.GetPages(pageSize, pageIndex, strSql, strCountSQL, orderSQL, out total);
                //本方法只是用在生产的webapi大分页查询中，不能处理多表查询，不能用于其它地方
                if (bStatistics)
                {
                    Hashtable statistics = GetStatistics(conditionSQL);
                    // The statistics keys are merged first, so the "data" and "total" entries
                    // written afterwards always take precedence over a same-named key.
                    foreach (DictionaryEntry item in statistics)
                    {
                        result[item.Key.ToString()] = item.Value;
                    }
                }
            }
            else
            {
                list = DAL.Common.DBUtil.GetPages(pageSize, pageIndex, strSql, orderSQL); //由于不再修改总数，所以过来的总数是不变的
            }
            // "data" holds one Hashtable per row as built by DBUtil, and "total" holds the count
            // computed or passed in above.
            result["data"] = list;
            result["total"] = total;
            return result;
        }
        /// <summary>
        /// 统计
        /// </summary>
        private Hashtable GetStatistics(string conditionSQL)
        {

            Hashtable statistics = new Hashtable();
            return statistics;
        }
        #endregion
        /// <summary>
        /// 增加一条数据
        /// </summary>
        public bool Insert(Orders model)
        {
            // A null model is rejected before any context is opened.
            if (model == null) { strLastErr = "要保存的对象为null"; return false; }
            using (NorthwindContext db = new NorthwindContext())
            {
                db.Orderss.Add(model);
                try
                {
                    // SaveChanges returns the number of affected state entries, so true means at
                    // least one row was written.
                    return db.SaveChanges() > 0;
                }
                catch (System.Data.Entity.Validation.DbEntityValidationException dbEx)
                {
                    // Only the first error of the first invalid entity is reported and logged, as
                    // "属性<name>错误：<message>".
                    System.Data.Entity.Validation.DbValidationError error=dbEx.EntityValidationErrors.First().ValidationErrors.First();
                    strLastErr ="属性"+error.PropertyName+"错误："+error.ErrorMessage;
                    DAL.Common.LogHelper.CreateLog(strLastErr, this.ToString(), "Insert()");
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
        /// 修改一条数据
        /// </summary>
        public bool Update(Orders model)
        {
            if (model == null) { strLastErr = "要保存的对象为null"; return false; }
            using (NorthwindContext db = new NorthwindContext())
            {
                try
                {
                    // The tracked row is loaded and passed with the incoming model to
                    // DataValidator.UpdateDifferent; SaveChanges then writes whatever changes were
                    // applied to that tracked instance.
                    var target = db.Orderss.Find(model.OrderID);
                    #region 先判断属性是否相同，不相同才附加
                  string[] sets= DAL.Common.DataValidator.UpdateDifferent<Orders>(target,model);
                    #endregion
                    // When nothing differs, SaveChanges returns 0, so Update returns false without
                    // setting strLastErr.
                    return db.SaveChanges() > 0;
                }
                catch (System.Data.Entity.Validation.DbEntityValidationException dbEx)
                {
                    System.Data.Entity.Validation.DbValidationError error = dbEx.EntityValidationErrors.First().ValidationErrors.First();
                    strLastErr ="属性"+error.PropertyName+"错误："+error.ErrorMessage;
                    DAL.Common.LogHelper.CreateLog(strLastErr, this.ToString(), "Update()");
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
        /// 只修改表单相关属性，其它属性保留原样
        /// </summary>
        public bool UpdateForm(Orders model, string[] SetKes = null, string[] FilterKeys = null)
        {
            if (model == null) { strLastErr = "要保存的对象为null"; return false; }
            // At least one property name is required; with none, nothing would be marked modified
            // and the call could not update anything.
            if (SetKes == null || (SetKes != null && SetKes.Length == 0)) { strLastErr = "没有指订要修改的属性名称集合"; return false; }
            using (NorthwindContext db = new NorthwindContext())
            {
                // Attaching as Unchanged and then flagging named properties produces an UPDATE of
                // only those columns keyed by OrderID, without reading the row first.
                var entry = db.Entry(model);
                entry.State= EntityState.Unchanged;
                for (int i = 0; i < SetKes.Length; i++)
                {
                    if (!string.IsNullOrEmpty(SetKes[i]))
                    {
                        // FilterKeys removes names from SetKes; e.g. SetKes {"ShipCity","Freight"}
                        // with FilterKeys {"Freight"} updates only ShipCity, and names must match
                        // Orders property names.
                        if (FilterKeys != null && FilterKeys.Contains(SetKes[i])) continue;
                        entry.Property(SetKes[i]).IsModified = true;
                    }
                }
                try
                {
                    return db.SaveChanges() > 0;
                }
                catch (System.Data.Entity.Validation.DbEntityValidationException dbEx)
                {
                    System.Data.Entity.Validation.DbValidationError error = dbEx.EntityValidationErrors.First().ValidationErrors.First();
                    strLastErr = "属性" + error.PropertyName + "错误：" + error.ErrorMessage;
                    DAL.Common.LogHelper.CreateLog(strLastErr, this.ToString(), "UpdateForm()");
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
        /// 删除指定编号的多个对象，制定编号的一个对象时需类型转换 多个编号的要拼接为“11,12,13,14”,删除后的级联操作在模型的仓储类中进行
        /// </summary>
        public bool Delete(string Keys, string CompanyCode = null, string OpMaker = null)
        {
            if (string.IsNullOrEmpty(Keys)) { strLastErr = "参数为空值"; return false; }
            using (NorthwindContext db = new NorthwindContext())
            {
                bool bSign = false;
                // A key without a comma is parsed as a single OrderID, e.g. "11"; a missing row
                // sets strLastErr and leads to a false result.
                if (Keys.IndexOf(",") < 0)
                {
                    int key = Convert.ToInt32(Keys);
                    Orders model = db.Orderss.Find(key);
                    if (model != null)
                    {
                        db.Orderss.Remove(model);
                        bSign = true;
                    }
                    else
                    {
                        strLastErr = string.Format("没有找到OrderID={0}记录", Keys);
                    }
                }
                else//多个删除，只是拼个集合，效果是只是没有路径
                {
                    // "11,,12" splits to {"11","12"} because empty entries are dropped; ids with
                    // no row are skipped silently, and bSign records whether at least one removal
                    // was queued.
                    string[] vals = Keys.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);//多个
                    for (int i = vals.Length - 1; i >= 0; i--)
                    {
                        int key = Convert.ToInt32(vals[i]);
                        Orders model = db.Orderss.Find(key);
                        if (model != null)
                        {
                            db.Orderss.Remove(model);
                            if (!bSign) bSign = true;
                        }
                    }
                }
                if (bSign)
                {
                    try
                    {
                        // All queued removals are committed in a single SaveChanges call.
                        return db.SaveChanges() > 0;
                    }
                    catch (Exception ex)
                    {
                        SetLastError(ex);
                        return false;
                    }
                }
                // Reached when no row matched any key, so nothing was sent to the database.
                return false;
            }
        }
        /// <summary>
        /// 说明 一个参数已存在默认参数 OpMaker="",则该参数未用
        /// </summary>
        public bool Delete(string Keys, out IList<string> files, string OpMaker=null) {
            // The list is always returned empty, and the call forwards only Keys to the other
            // Delete.
            files = new List<string>();
            return Delete(Keys);
        }
        /// <summary>
        /// 上面的方法是对单表进行操作，增删改查（编辑要被并发检查），下面的方法是对实体进行当次保存编辑或者删除，之后再查询就没有效果（这说明EF要清除本次对象的缓存）                                   *
        /// <p>包括了关联的对象模型的操作 </p>
        /// <p>先调用一次GetModel查询出原有的model,修改原始对象不会影响传入的对象，后做比较状态决定是新增还是修改</p>
        /// </summary>
        public bool Save(Orders model)
        {
            if (model == null)return false;
            // An OrderID of 0 is taken as a new entity and sent to Insert; any other value goes to
            // Update, and each opens its own context.
            if (model.OrderID == 0)
            {
                return Insert(model);
            }
            else
            {
                return Update(model);
            }
        }
        /// <summary>
        /// 保存一个集合，是保存模型中集合通过级联查询得到的集合
        /// 明确说明:新增和删除有级联效果
        /// </summary>
        public bool Save(IList<Orders> models)
        {
            if (models == null || models.Count == 0) { strLastErr = "要保存的对象为null或者数量为0"; return false; }
            using (NorthwindContext db = new NorthwindContext())
            {
                int num = 0;
                // Items are queued from the last to the first but saved together by the single
                // SaveChanges below.
                for (int i = models.Count - 1; i >= 0; i--)
                {
                    var one = models[i];
                    // The string "null" and "added" both mean insert; "modified" marks every
                    // column modified, unlike Update's per-property comparison; a null reference
                    // or any other value is skipped.
                    if (one._state == "null" || one._state == "added")
                    {
                        db.Orderss.Add(one);
                        num++;
                    }
                    else if (one._state == "modified")
                    {
                        db.Entry(one).State = EntityState.Modified;
                        num++;
                    }
                    else if (one._state == "removed")
                    {
                        //Attach附加了新对象后，若不删除den.UriEntity.Attach(entEn);再出错，会出现问题; 不先Attach,直接Remove(one),又会出错
                        //如果先调用event函数，则Attach又会重新给entEn赋值，本来是有值的,结果是反而成了无值
                        //带外键与不带外键的删除不同点，不带外键删除的话必须先Attach.Remove是真正的删除，不是虚假操作；对带外键的实体操作的话就是不带Attach，效果一样与先Attach.Remove一样
                        db.Orderss.Remove( db.Orderss.Attach(one));
                        num++;
                    }
                }
                try
                {
                    if (num > 0)
                    {
                        int ret = db.SaveChanges();
                        // _state is cleared on every model, including skipped ones, only after
                        // SaveChanges succeeds; after an exception the states remain and the same
                        // list can be saved again.
                        foreach (var m in models) m._state = null; //保存成功后清空_state
                        return ret > 0;
                    }
                    // Every item had an unrecognised _state, so nothing was queued and the
                    // database is not called.
                    strLastErr = "没有需要更新的数据";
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
    }
}
