/*
 * Reads and writes the Admin table in two ways: through a NorthwindContext with static and
 * System.Linq.Dynamic.Core LINQ queries, and through SQL text that is built here and run by
 * DBUtil. Every method that uses the context opens and disposes its own, so no tracked entities
 * carry over between calls; entities passed in, such as the one ChengedPwd gets back from Exists,
 * are attached to a fresh context again. The only shared state is strLastErr, which a failing
 * method sets and GetLastError returns. Save picks Insert or Update by ID, and ChengedPwd runs
 * Exists and then UpdateForm.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Data.Entity.Validation;
using System.Linq;
using System.Linq.Dynamic.Core;
using System.Linq.Expressions;
using Northwind.Model;
using Northwind.IDAL;
using Northwind.DAL.Common;

namespace  Northwind.DAL
{	
	/// <summary>
	/// 数据访问类:AdminDAL
	/// </summary>
    public class AdminDAL : Northwind.IDAL.IAdmin
    {  
		#region  构造函数
		public AdminDAL()
        { }
		#endregion  构造函数

		#region 声明常量

		// 写入数据库的表
		private const string TableName = "Admin";

		// 表对应的字段
        private const string TableFields = "ID,Name,PassWord,Logins,LastTime";

        // 最后一次错误信息
        string strLastErr = "";

		#endregion 声明常量

		/// <summary>
        /// 获取最后一次错误信息
        /// </summary>
        public string GetLastError()
        {
            // Successful calls never clear this field, so after a success it can still hold the
            // message from an earlier failure.
            return strLastErr;
        }

        /// <summary>
        /// Turns an exception into the text kept in strLastErr, then writes that same text to the
        /// log together with ToString() of this instance and the optional method name and company
        /// code.
        /// </summary>
        private void SetLastError(System.Exception ex, string methodName = "", string companyCode = "")
        {
            // GetBaseException follows the InnerException chain to its end, so for a wrapped
            // database error the stored text is the innermost message and not the wrapper's.
            Exception dbEx = ex.GetBaseException();
            strLastErr = dbEx == null ? ex.Message : dbEx.Message;

            //记录异常
            LogHelper.CreateLog(strLastErr, ToString(), methodName, companyCode);
        }

        #region 公用方法

        /// <summary>
        /// 根据主键ID得到一个对象实体
        /// </summary>
        public Northwind.Model.Admin GetOne(int ID, string state="all")
        {
			using(NorthwindContext db=new NorthwindContext())
			{
				Northwind.Model.Admin model = null;
				// Find looks the key up in the context's local cache first; this context is new,
				// so that cache is empty and the row is read from the database. A missing ID gives
				// null.
				model = db.Admins.Find(ID);
				if (model == null)
				{
					strLastErr = string.Format("没有找到ID={0}记录",ID);
				}
				return model;
			}
		}

        /// <summary>
        /// 判断用户名、登录密码是否存在
        /// </summary>
        public Model.Admin Exists(string UserName,string PassWord)
        {
            using (NorthwindContext db = new NorthwindContext())
            {
                Model.Admin model = null;
                try
                {
                    // Both values must match exactly. The first matching row is returned, or null
                    // when none match.
                    model = db.Admins.FirstOrDefault(u => u.Name == UserName && u.PassWord == PassWord);
                    if(model==null){
                        strLastErr = "登录账号错误";
                    }
                    return model;
                }
                catch (Exception ex)
                {
                   // An exception also gives null here, so a caller can only tell "no match" from
                   // "query failed" by reading GetLastError.
                   SetLastError(ex);
                    return null;
                }
            }
        }

        /// <summary>
        /// 修改当前用户密码
        /// </summary>
        public bool ChengedPwd(string UserName, string PassWord,string NewPassWord)
        {
            // The entity from Exists was loaded by a context that is already disposed. UpdateForm
            // attaches it to a new context and writes only the PassWord column.
            Admin model = Exists(UserName, PassWord);
            if (model != null)
            {
                model.PassWord = NewPassWord;
                return UpdateForm(model, new string[] { "PassWord" });
            }
            else
            {
                // Exists has already set its own message by this point; this line replaces it.
                strLastErr = "原密码可能有错误，找不到匹配的用户";
                return false;
            }
        }

        /// <summary>
        /// 通过户名查找记录
        /// </summary>
        public Northwind.Model.Admin GetOneByName(string UserName)
        {
            using (NorthwindContext db = new NorthwindContext())
            {
                try
                {
                    // Matches Name only, and takes the first row if several rows share that name.
                    Northwind.Model.Admin model = db.Admins.FirstOrDefault(u => u.Name == UserName);
                    if (model == null)
                    {
                        strLastErr = "找不到用户" + UserName;
                    }
                    return model;
                }
                catch (Exception ex)
                {
                    SetLastError(ex);
                    return null;
                }
            }
        }

        /// <summary>
        /// 根据whereLambda条件表达式查询数据
        /// </summary>
        /// <param name="whereLambda">条件表达式</param>
        /// <returns>泛型集合</returns>
        public IList<Northwind.Model.Admin> GetList(Expression<Func<Northwind.Model.Admin, bool>> whereLambda)
        {
            using (NorthwindContext db = new NorthwindContext())
            {
                // ToList runs the query while the context is still open. A deferred IQueryable
                // returned from here would fail once the using block disposes the context.
                return db.Admins.Where(whereLambda).ToList();
            }
        }

        /// <summary>
        /// 根据whereLambda条件表达式查询数据,并Linq排序，Top
        /// </summary>
        /// <param name="whereLambda">条件表达式</param>
        /// <param name="orderLambda">排序表达式</param>
        /// <param name="isASC">是否升序</param>
        /// <param name="top">数量</param>
        /// <returns>泛型集合</returns>
        public IList<Northwind.Model.Admin> GetList<S>(int top, Expression<Func<Northwind.Model.Admin, bool>> whereLambda, Expression<Func<Northwind.Model.Admin, S>> orderLambda, bool isAsc = false)
        {
            using (NorthwindContext db = new NorthwindContext())
            {
                // A top of 0 or below is raised to 1, so for example top = 0 still returns one
                // row. The sort is descending unless isAsc is true.
                if (top < 1) top = 1;

                if (isAsc)
                {
                    return db.Admins.Where(whereLambda).OrderBy(orderLambda).Take(top).ToList();
                }
                else
                {
                    return db.Admins.Where(whereLambda).OrderByDescending(orderLambda).Take(top).ToList();
                }
            }
        }


        /// <summary>
        /// 根据conditionLinq条件表达式查询数据,使用Linq语法
        /// </summary>
        /// <param name="conditionLinq">Linq条件表达式, "p=>p.ID>1"</param>
        /// <returns>泛型集合</returns>
        public IList<Northwind.Model.Admin> GetList(string conditionLinq)
        {
            using (NorthwindContext db = new NorthwindContext())
            {
                if (!string.IsNullOrEmpty(conditionLinq))
                {
                    // The string is parsed at run time by System.Linq.Dynamic.Core into a
                    // predicate over Admin, so an invalid expression throws here. A null or empty
                    // string returns the whole table.
                    return db.Admins.Where(conditionLinq).ToList();
                }
                return db.Admins.ToList();
            }
        }

        /// <summary>
        /// 返回指定条件的查询列表(使用Linq)
        /// </summary>
        /// <param name="top">数量</param>
        /// <param name="selector">匿名类型字段名称, 因实体类与表不相同 "new(ID,Name)"</param>
        /// <param name="conditionLinq">条件表达式 p.ID > 10, AddTime <= DateTime.Now</param>
        /// <param name="order">排序, "ID desc, Name asc"</param>
        /// <returns>泛型集合</returns>
		public IList<Northwind.Model.Admin> GetList(int top, string selector, string conditionLinq, string order)
		{
			using(NorthwindContext db=new NorthwindContext())
			{
				// The filter, then the order, then Take are stacked on the same query. A top of 0
				// or below means no limit, and an empty order string leaves the order to the
				// database.
				var results = string.IsNullOrEmpty(conditionLinq) ? db.Admins : db.Admins.Where(conditionLinq);
				if (!string.IsNullOrEmpty(order))
				{
					results = results.OrderBy(order);
				}
				if (top > 0)
				{
					results = results.Take(top);
				}

                //返回列表
                System.Linq.IQueryable dbQuery = results.Select(selector);
                // Select(selector) yields instances of a type built at run time, not Admin. Each
                // row is therefore copied by property name onto a new Admin, and properties left
                // out of the selector keep their default values.
                IList<Northwind.Model.Admin> models = new List<Northwind.Model.Admin>();
                System.Reflection.PropertyInfo[] properties = new System.Reflection.PropertyInfo[] { };

                int len = 0;
                System.Collections.IEnumerator ie = dbQuery.GetEnumerator();
                while (ie.MoveNext())
                {
                    Northwind.Model.Admin model = new Northwind.Model.Admin();
                    // Every projected row has the same run-time type, so its public properties are
                    // read once from the first row and reused for the rows after it.
                    if (len == 0)
                    {
                        //得到匿名类型的属性集合
                        properties = ie.Current.GetType().GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
                        len = properties.Length;
                    }
                    //循环使用匿名类型属性集合，转模型对象
                    for (int i = 0; i < len; i++)
                    {
                        //获取属性
                        System.Reflection.PropertyInfo pi = model.GetType().GetProperty(properties[i].Name, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
                        //赋值
                        if (pi != null)
                        {
                            // Only names that also exist on Admin are copied. With selector
                            // "new(ID,Name)" each model gets ID and Name, and PassWord stays null.
                            pi.SetValue(model, properties[i].GetValue(ie.Current, null), null);
                        }
                    }
                    models.Add(model);
                }
                return models;
			}
		}

        /// <summary>
        /// 根据条件SQL得到实例列表
        /// </summary>
        /// <param name="conditionSQL">where条件 id>0</param>
        /// <param name="orderSQL">order by id desc</param>
        /// <param name="top">TOP 1</param>
        /// <returns>泛型集合</returns>
        public IList<Northwind.Model.Admin> GetListUseSQL(String conditionSQL, String orderSQL = null, int top = 0)
        {
            // Builds a SELECT over a fixed list of five columns from [Admin] aliased [me].
            // conditionSQL and orderSQL are appended exactly as given, so they must be SQL Server
            // text and may use the [me] alias.
            System.Text.StringBuilder strSql = new System.Text.StringBuilder();
            strSql.Append("SELECT ");

            // With top = 5 and conditionSQL "[me].[ID]>0" the text becomes "SELECT  TOP 5
            // [me].[ID],...,[me].[LastTime] FROM [Admin] AS [me]  WHERE [me].[ID]>0".
            if (top > 0) strSql.AppendFormat(" TOP {0} ", top);

            strSql.Append(" [me].[ID]");

            strSql.Append(",[me].[Name]");

            strSql.Append(",[me].[PassWord]");

            strSql.Append(",[me].[Logins]");

            strSql.Append(",[me].[LastTime]");

                
                
			strSql.Append(" FROM [Admin] AS [me] ");

            if (!string.IsNullOrEmpty(conditionSQL)) strSql.AppendFormat(" WHERE {0}", conditionSQL);
            if (!string.IsNullOrEmpty(orderSQL)) strSql.AppendFormat(" ORDER BY {0}", orderSQL);

            string _strSql = strSql.ToString();

            DataTable dt = DBUtil.GetDataTable(_strSql);
            IList<Northwind.Model.Admin> models = new List<Northwind.Model.Admin>();
            // A null table or one with no rows yields an empty list, not null.
            if (dt != null && dt.Rows.Count > 0)
            {
                System.Reflection.PropertyInfo[] properties = new System.Reflection.PropertyInfo[] { };
                int length = dt.Columns.Count;
                for (int n = 0; n < dt.Rows.Count; n++)
                {
                    Northwind.Model.Admin model = new Northwind.Model.Admin();
                    for (int i = 0; i < length; i++)
                    {
                        //获取属性
                        System.Reflection.PropertyInfo pi = model.GetType().GetProperty(dt.Columns[i].ColumnName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
                        //赋值
                        if (pi != null)
                        {
                            //判断是否NULL
                            if (dt.Rows[n][i] != DBNull.Value)
                                pi.SetValue(model, dt.Rows[n][i], null);
                        }
                    }
                    models.Add(model);
                }
            }
            return models;
        }



        #endregion 公用方法

        #region 同步带条件查询/T-SQL/返回Datatable

        /// <summary>
        /// 返回指定条件的查询列表(使用SQL语句), 带 TOP 数量
        /// </summary>
        /// <param name="top">数量</param>
        /// <param name="selector">匿名类型字段名称, "ID, Name", 为空则为"*"</param>
        /// <param name="conditionSQL">条件表达式 SQL 语法, id>10, AddTime<= getdate()</param>
        /// <param name="orderSQL">排序, ID desc, Name asc</param>
        /// <returns>DataTable</returns>
        public DataTable GetTableUseSQL(int top, string selector, string conditionSQL, string orderSQL)
        {
            // Unlike GetListUseSQL, this queries TableName with no alias and returns the raw
            // DataTable, so the selector decides which columns come back.
            System.Text.StringBuilder strSql = new System.Text.StringBuilder("SELECT ");
            if (top > 0) strSql.AppendFormat(" TOP {0} ", top);
            // An empty selector or "*" selects all columns. For example, top 10, selector
            // "ID,Name" and conditionSQL "ID>5" give "SELECT  TOP 10 ID,Name FROM Admin WHERE
            // ID>5".
            if (string.IsNullOrEmpty(selector) || selector == "*") strSql.Append("*");
            else strSql.Append(selector);

            strSql.AppendFormat(" FROM {0}", TableName);
            if (!string.IsNullOrEmpty(conditionSQL)) strSql.AppendFormat(" WHERE {0}", conditionSQL);
            if (!string.IsNullOrEmpty(orderSQL)) strSql.AppendFormat(" ORDER BY {0}", orderSQL);

            return DBUtil.GetDataTable(strSql.ToString());
        }

        #endregion

        #region 分页查询

        /// <summary>
        /// 分页获取数据列表
        /// </summary>
        /// <param name="pageSize">每页显示数量</param>
        /// <param name="pageIndex">页码</param>
        /// <param name="conditionLinq">Linq查询条件表达式</param>
        /// <param name="isAsc">是否升序</param>
        /// <param name="propertyName">排序字段</param>
        /// <param name="total">输出: 总记录</param>
        /// <returns>泛型集合</returns>
        public IList<Northwind.Model.Admin> GetPage(int pageSize, int pageIndex, string conditionLinq, bool isAsc, string propertyName, out int total)
        {
            using (NorthwindContext db = new NorthwindContext())
            {
                total = 0;
                // Bad input is corrected rather than rejected: a pageSize below 1 becomes 10, a
                // negative pageIndex becomes 0, and an empty sort property becomes ID.
                if (pageSize < 1) pageSize = 10;
                if (pageIndex < 0) pageIndex = 0;
                if (string.IsNullOrEmpty(propertyName)) propertyName = "ID";

                IQueryable<Northwind.Model.Admin> query;
                if (string.IsNullOrEmpty(conditionLinq))
                {
                    // The sort is applied on every path because LINQ to Entities requires an
                    // ordered query before Skip. The property name and direction are joined into
                    // one dynamic order string such as "ID DESC".
                    if (isAsc) query = db.Admins.OrderBy(propertyName + " ASC");
                    else query = db.Admins.OrderBy(propertyName + " DESC");

                    // Count runs on the filtered query before paging, so total is the number of
                    // all matching rows, not the size of this page.
                    total = query.Count();
                }
                else//有条件查询
                {
                    if (isAsc) query = db.Admins.Where(conditionLinq).OrderBy(propertyName + " ASC");
                    else query = db.Admins.Where(conditionLinq).OrderBy(propertyName + " DESC");

                    total = query.Count();
                }
                
                // pageIndex counts from zero. With pageSize 10 and pageIndex 2, the first 20 rows
                // are skipped and rows 21 to 30 are returned.
                var models= query.Skip(pageSize * pageIndex).Take(pageSize).ToList();
                
                return models;
            }
        }

        /// <summary>
        /// 根据条件SQL进行分页查询 SQL Server 2008
        /// </summary>
        /// <param name="pageSize">每页显示数量</param>
        /// <param name="pageIndex">当前页码 0 第一个开始</param>
        /// <param name="conditionSQL">条件SQL</param>
        /// <param name="isAsc">是否升序</param>
        /// <param name="sortField">排序字段</param>
        /// <param name="total">总记录</param>
        /// <param name="bStatistics">是否统计</param>
        /// <returns>泛型集合</returns>
        public System.Collections.Hashtable GetPages(int pageSize, int pageIndex, string conditionSQL, bool isAsc, string sortField, int total, bool bStatistics=false)
        {
            // Builds two statements over the same alias, one to fetch the columns and one to count
            // the rows, and gives both the same WHERE clause so the count matches the rows being
            // paged.
            System.Text.StringBuilder strSql = new System.Text.StringBuilder();
            strSql.Append("SELECT ");

            strSql.Append(" [me].[ID]");

            strSql.Append(",[me].[Name]");

            strSql.Append(",[me].[PassWord]");

            strSql.Append(",[me].[Logins]");

            strSql.Append(",[me].[LastTime]");

            strSql.Append(" FROM [Admin] AS [me] ");

            string strFind = strSql.ToString();
            // The builder is emptied and reused for the count text; strFind already holds its own
            // copy of the select text.
            strSql.Remove(0, strSql.Length);

            strSql.Append("Select Count(*) FROM [Admin] AS [me] ");

            string strCount = strSql.ToString();

            if (!string.IsNullOrEmpty(conditionSQL))
            {
                strFind = strFind + " WHERE " + conditionSQL;

                strCount = strCount + " WHERE " + conditionSQL;

            }

            string strOrderSQL = "";
            if (!string.IsNullOrEmpty(sortField))
            {

                // Only a descending sort adds a keyword; an ascending sort leaves it out and uses
                // SQL's default ascending order. An empty sortField passes an empty order string
                // to DBUtil.
                strOrderSQL = " ORDER BY " + sortField;

                if (!isAsc) strOrderSQL += " desc";

            }

            Hashtable ht = new Hashtable();
            IList<Hashtable> results = new List<Hashtable>();
            // The count query runs only for the first page, or when the caller passes total = 0.
            // On later pages the DBUtil overload without a count is used, and the total the caller
            // passed is returned unchanged.
            if (pageIndex == 0 || total == 0)
            {
                results = DBUtil.GetPages(pageSize, pageIndex, strFind, strCount, strOrderSQL, out total);

                if (bStatistics)
                {
                     Hashtable ht_sta = GetStatistics(conditionSQL);
                     foreach (System.Collections.DictionaryEntry item in ht_sta)
                     {
                         // Statistic entries are copied in before "data" and "total" are set, so
                         // those two keys always hold the page rows and the count, even if a
                         // statistic uses the same name.
                         ht[item.Key.ToString()] = item.Value;
                     }
                }
                                
            }else{
                results = DBUtil.GetPages(pageSize, pageIndex, strFind, strOrderSQL);
            }

            // The result carries the page rows under "data" as a list of Hashtables, and the row
            // count under "total".
            ht["data"] = results;
            ht["total"] = total;

            return ht;
        }

        /// <summary>
        /// 得到统计代码
        /// </summary>
        /// <param name="conditionSQL"></param>
        /// <returns></returns>
        private Hashtable GetStatistics(string conditionSQL)
        {
            // Returns a new Hashtable with no entries, so when bStatistics is set, GetPages merges
            // no extra keys.
            Hashtable ht = new Hashtable();

            return ht;
        }

        #endregion

        #region 保存/删除

        /// <summary>
        /// 增加一条数据，返回是否成功
        /// </summary>
        /// <param name="model">业务数据对象</param>
        public bool Insert(Northwind.Model.Admin model)
        {
            if (model == null)
            {
                strLastErr = "要保存的对象为null";
                return false;
            }

            using (NorthwindContext db = new NorthwindContext())
            {
                db.Admins.Add(model);
                try
                {
                    // SaveChanges returns the number of rows written; any positive number counts
                    // as success.
                    return db.SaveChanges() > 0;
                }
                catch (DbEntityValidationException dbEx)
                {
                    // Only the first error of the first failing entity goes into strLastErr and
                    // the log; any further validation errors are dropped.
                    System.Data.Entity.Validation.DbValidationError validationError = dbEx.EntityValidationErrors.First().ValidationErrors.First();

                    strLastErr = "属性" + validationError.PropertyName + "错误：" + validationError.ErrorMessage;

                    //记录异常
                    LogHelper.CreateLog(strLastErr, ToString(), "Insert()");
                    return false;
                }
                catch (System.Exception ex)
                {
                    SetLastError(ex);
                    return false;
                }
            }
        }

        /// <summary>
        /// 修改一条数据，返回是否成功
        /// </summary>
        /// <param name="model">业务数据模型，根据ID跟新数据</param>
        public bool Update(Northwind.Model.Admin model)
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
                    // Find gives an entity that this context tracks, so SaveChanges writes
                    // whatever changes the DataValidator helper has made to it.
                    Northwind.Model.Admin m = db.Admins.Find(model.ID);

                    string[] fields = DataValidator.UpdateDifferent<Northwind.Model.Admin>(m, model);
                    
                    // When no property of the tracked entity changed, SaveChanges writes nothing
                    // and returns 0, so Update reports false even though the row is still there.
                    return db.SaveChanges() > 0;
                }
                catch (DbEntityValidationException dbEx)
                {
                    System.Data.Entity.Validation.DbValidationError validationError = dbEx.EntityValidationErrors.First().ValidationErrors.First();

                    strLastErr = "属性" + validationError.PropertyName + "错误：" + validationError.ErrorMessage;

                    //记录异常
                    LogHelper.CreateLog(strLastErr, ToString(), "Update()");

                    return false;
                }
                catch (System.Exception ex)
                {
                    SetLastError(ex);
                    return false;
                }
            }
        }

        /// <summary>
        ///  修改部份字段,更新指订的字段值
        /// </summary>
        /// <param name="model"></param>
        /// <param name="SetKes">要编辑修改的属性名称</param>
        /// <param name="FilterKeys">不要修改编辑的属性名称</param>
        /// <returns></returns>
        public bool UpdateForm(Northwind.Model.Admin model, string[] SetKes = null, string[] FilterKeys = null)
        {
            if (model == null)
            {
                strLastErr = "要保存的对象为null";
                return false;
            }
            // At least one property name is required; with none there would be nothing to write.
            if (SetKes == null || (SetKes != null && SetKes.Length == 0))
            {
                strLastErr = "没有指订要修改的属性名称集合";
                return false;
            }

            using (NorthwindContext db = new NorthwindContext())
            {
                try
                {
                    var entry = db.Entry(model);
                    // Attaching as Unchanged and then marking only the named properties means the
                    // UPDATE sets only those columns, keyed by model.ID. Other values on model are
                    // ignored even if they differ from the database.
                    entry.State = EntityState.Unchanged;

                    for (int i = 0; i < SetKes.Length; i++)
                    {
                        if (!string.IsNullOrEmpty(SetKes[i]))
                        {
                            //过滤不需要修改的属性
                            if (FilterKeys != null && FilterKeys.Contains(SetKes[i])) continue;

                            // A name that is not a property of Admin makes Property throw, and the
                            // exception is logged by the general catch below.
                            entry.Property(SetKes[i]).IsModified = true;
                        }
                    }

                    return db.SaveChanges() > 0;
                }
                catch (DbEntityValidationException dbEx)
                {
                    System.Data.Entity.Validation.DbValidationError validationError = dbEx.EntityValidationErrors.First().ValidationErrors.First();

                    strLastErr = "属性" + validationError.PropertyName + "错误：" + validationError.ErrorMessage;

                    //记录异常
                    LogHelper.CreateLog(strLastErr, ToString(), "UpdateForm()");
                    return false;
                }
                catch (System.Exception ex)
                {
                    SetLastError(ex);
                    return false;
                }
            }
        }

        /// <summary>
        /// 通过一个主键，删除记录,可以是：1,2,3这样多个
        /// </summary>
        /// <param name="Keys">主键值，ID,或者多个用,号</param>
        /// <param name="CompanyCode">删除数据所属单位</param>
        /// <param name="OpMaker">操作人员</param>
        /// <returns></returns>
        public bool Delete(string Keys, string CompanyCode = null, string OpMaker = null)
        {
            if (string.IsNullOrEmpty(Keys))
            {
                strLastErr = "参数为空值";
                return false;
            }
            using (NorthwindContext db = new NorthwindContext())
            {
                bool isOk = false;
                int _Key;
                Northwind.Model.Admin model;
                // Convert.ToInt32 runs outside any try block, so a key that is not a number throws
                // a FormatException to the caller instead of returning false.
                if (Keys.IndexOf(",") < 0)
                {
                    _Key = Convert.ToInt32(Keys);
					model= db.Admins.Find(_Key);
                    if (model != null)
                    {
                        db.Admins.Remove(model);
                        isOk = true;
                    }
					else
					{
						strLastErr = string.Format("没有找到ID={0}记录",Keys);
					}
                }
                else
                {
                    // Empty pieces are dropped, so "3,,7" yields the keys "3" and "7". They are
                    // handled in reverse order, 7 and then 3.
                    string[] arrKeys = Keys.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    int len = arrKeys.Length;
                    for (int i = len - 1; i >= 0; i--)
                    {
                        _Key = Convert.ToInt32(arrKeys[i]);
                        model = db.Admins.Find(_Key);
                        // In a list of keys, IDs that are not found are skipped with no message.
                        // The delete still goes ahead if at least one ID matched.
                        if (model != null)
                        {
                            db.Admins.Remove(model);
                            if (!isOk) isOk = true;
                        }
                    }
                }
                if (isOk)
                {
                    try
                    {
                        // All removals are written by one SaveChanges call. When nothing matched,
                        // the method returns false without calling it.
                        return db.SaveChanges() > 0;
                    }
                    catch (System.Exception ex)
                    {
                        SetLastError(ex);
                        return false;
                    }
                }
                else
                {
                    return false;//没有删除
                }
            }
        }

        /// <summary>
        /// 删除记录，文件路径集合返回为空
        /// </summary>
        /// <param name="Keys">ID主键，多个用逗号隔开</param>
        /// <param name="files">输出,文件完整路径集合</param>
        /// <param name="OpMaker">操作员</param>
        /// <returns></returns>
        public bool Delete(string Keys, out IList<string> files, string OpMaker = null)
        {
            // Always hands back an empty list and passes only Keys on, so CompanyCode and OpMaker
            // stay null.
            files = new List<string>();
            return Delete(Keys);
        }

        /// <summary>
        /// 保存或者更新，由主键值判断，不用传入状态
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool Save(Northwind.Model.Admin model)
        {
            if (model == null) return false;

            // ID 0 is taken to mean a new record. Any other value updates the existing row with
            // that ID through Update.
            if (model.ID == 0)
                return Insert(model);
            else
                return Update(model);
        }

        /// <summary>
        /// 批量保存,使用事务，可能多个单位数据--很少使用
        /// </summary>
        /// <param name="models">对象集合</param>
        public bool Save(IList<Northwind.Model.Admin> models)
        {
            if (models == null || models.Count == 0)
            {
                strLastErr = "要保存的对象为null或者数量为0";
                return false;
            }

            using (NorthwindContext db = new NorthwindContext())
            {
                int cnt = 0;
                // The models are queued in reverse order, and each entity's action comes from its
                // _state string. Other values, including a null reference (which is not the text
                // "null"), are not queued and not counted.
                for (int i = models.Count - 1; i >= 0; i--)
                {
                    var info = models[i];
                    if (info._state == "null" || info._state == "added")
                    {
                        db.Admins.Add(info);
                        cnt++;
                    }
                    else if (info._state == "modified")
                    {
                        var entry = db.Entry(info);
                        // Marking the entity Modified makes EF write every mapped column, unlike
                        // UpdateForm, which writes only the columns it is given.
                        entry.State = EntityState.Modified;
						cnt++;
                    }
                    else if (info._state == "removed")
                    {
                        // Attach makes this context track the entity so that Remove can mark it
                        // deleted without first loading the row.
                        db.Admins.Remove(db.Admins.Attach(info));
                        cnt++;
                    }
                }
                try
                {
                    if (cnt > 0)
                    {
                        // Every queued add, update and delete is sent in a single SaveChanges
                        // call, which Entity Framework runs in one transaction.
                        bool saved = db.SaveChanges() > 0;
                        // After the save, _state is cleared on every model in the list, including
                        // those that were skipped. If SaveChanges throws, this line is not reached
                        // and the states stay as they were.
                        foreach (var m in models) m._state = null; //保存成功后清空_state
                        return saved;
                    }
                    else
                    {
                        strLastErr = "没有需要更新的数据";
                        return false;
                    }
                }
                catch (System.Exception ex)
                {
                    SetLastError(ex);
                    return false;
                }
            }
        }

        #endregion
    }
}
