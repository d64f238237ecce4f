/*
 * Reads and writes rows of the Employees table along two routes: an Entity Framework context for
 * key lookups, dynamic-LINQ and lambda queries, paging, inserts, updates, deletes and batch saves,
 * and raw SQL text built with StringBuilder and passed to DBUtil for DataTable or paged results.
 * Each method that uses the context creates and disposes its own NorthwindContext, so entities it
 * returns are no longer tracked. The only state shared between calls is strLastErr. Several
 * failure paths set it, sometimes through SetLastError, which also logs. No path resets it on
 * success, so read GetLastError right after a method reports failure.
 */
namespace Northwind.DAL
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Data;
    using System.Data.SqlClient;
    using System.Data.Common;
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;
    using System.Data.Entity.Validation;
    using System.Collections;
    using System.Linq.Expressions;
    using System.Linq.Dynamic.Core;
    using System.Reflection;

    using Northwind.Model;
    using Northwind.Model.Mapping;
    using Northwind.IDAL;
    using Northwind.DAL.Common;

    #region EmployeesDAL
    /// <summary>
    /// EmployeesDAL是数据库表[Employees]的操作类；
    ///     包括添加实体、删除实体、更新实体数据、读取实体数据等方法
    /// </summary>
    public class EmployeesDAL : Northwind.IDAL.IEmployees
    {
        /// <summary>
        /// Only GetTableUseSQL reads this for its FROM clause; GetListUseSQL and GetPages write
        /// [Employees] literally.
        /// </summary>
        private const string TableName = "Employees";

        #region private string TableFields = "EmployeeID,LastName,FirstName,Title,TitleOfCourtesy,BirthDate,HireDate,Address,City,Region,PostalCode,Country,HomePhone,Extension,Photo,Notes,ReportsTo,PhotoPath";
        /// <summary>
        /// GetTableUseSQL substitutes this list when selector is empty or "*"; keep it in step with
        /// the column lists in GetListUseSQL and GetPages if the table changes.
        /// </summary>
        private const string TableFields = "EmployeeID,LastName,FirstName,Title,TitleOfCourtesy,BirthDate,HireDate,Address,City,Region,PostalCode,Country,HomePhone,Extension,Photo,Notes,ReportsTo,PhotoPath";
        #endregion

        //strLastErr 为最后一次操作的出错信息
        private string strLastErr = "";

        /// <summary>
        /// 初始化EmployeesDAL类的新实例
        /// </summary>
        public EmployeesDAL()
        {
        }

        /// <summary>
        /// 读取最后一次操作的出错信息
        /// </summary>
        public string GetLastError() {
            return strLastErr;
        }

        /// <summary>
        /// GetBaseException follows InnerException to the innermost exception, so a wrapper such as
        /// a DbUpdateException reports its root cause's message. That message is stored and logged
        /// with this object's ToString() as the source. Every call in this class passes neither
        /// methodName nor companyCode, so both log as empty.
        /// </summary>
        private void SetLastError(Exception ex, String methodName = "", String companyCode = "") {
            Exception error = ex.GetBaseException();
            if (error != null) strLastErr = error.Message;
            else strLastErr = ex.Message;
            LogHelper.CreateLog(strLastErr, this.ToString(), methodName,companyCode,"oa");
        }

        /// <summary>
        /// 根据EmployeeID单个属性值查询1条记录
        /// </summary>
        /// <returns>返回记录的实体</returns>
        public Employees GetOne(int EmployeeID,String state="all") {
            // The context is new, so Find always queries by primary key. A missing row returns
            // null and leaves a message in strLastErr.
            using (NorthwindContext db = new NorthwindContext())
            {
                Employees model = null;
                model=db.Employeess.Find(EmployeeID);
                if (model == null) strLastErr = string.Format("没有找到EmployeeID={0}记录", EmployeeID);
                return model;
            }
        }

        /// <summary>
        /// 根据LINQ查询返回实体集合
        /// </summary>
        /// <returns>返回IList泛型集合</returns>
        public IList<Employees> GetList(string conditionLinq)
        {
            using (NorthwindContext db = new NorthwindContext())
            {
                // conditionLinq is a System.Linq.Dynamic.Core expression over Employees
                // properties, e.g. City == "London" && ReportsTo == 2. Parse errors are not caught
                // here. ToList runs the query before the context is disposed.
                if (!String.IsNullOrEmpty(conditionLinq))
                {
                    return db.Employeess.Where(conditionLinq).ToList();
                }
                else
                {
                    return db.Employeess.ToList();
                }
            }
        }

        /// <summary>
        /// 根据LINQ查询返回实体集合
        /// </summary>
        /// <returns>返回IList泛型集合</returns>
        public IList<Employees> GetList(int top, string selector, string conditionLinq, string order)
        {
            using (NorthwindContext db = new NorthwindContext())
            {
                //where and orderby
                var q1=string.IsNullOrEmpty(conditionLinq) ? db.Employeess : db.Employeess.Where(conditionLinq);
                // order is a dynamic-LINQ ordering string such as "HireDate desc, LastName". It is
                // applied before Take so that top picks from the sorted sequence.
                if (!String.IsNullOrEmpty(order))
                {
                    q1=q1.OrderBy(order);
                }
                // A top of zero or less means no row limit in this overload.
                if (top > 0) q1 = q1.Take(top);
                //select
                var q2 = q1.Select(selector);
                //foreach
                IList<Employees> list = new List<Employees>();
                // Each item of the projection has the same runtime type, so its public properties
                // are read once from the first item. k is both that count and the "already read"
                // flag.
                PropertyInfo[] pps = new PropertyInfo[1];
                int k = 0;
                foreach (var item in q2)
                {
                    Employees m = new Employees();
                    if (k == 0)
                    {
                        pps = item.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public);
                        k = pps.Length;
                    }
                    for (int j = 0; j < k; j++)
                    {
                        // Projected values are copied to Employees properties by name. For
                        // selector "new(EmployeeID, LastName)" each result has only those two set
                        // and all else default. Names that Employees lacks are skipped, and a
                        // value whose type differs from the property's makes SetValue throw.
                        PropertyInfo pi = m.GetType().GetProperty(pps[j].Name, BindingFlags.Instance | BindingFlags.Public);
                        if (pi != null) pi.SetValue(m, pps[j].GetValue(item, null), null);
                    }
                    list.Add(m);
                }
                return list;
            }
        }

        /// <summary>
        /// 根据LambdaExpression查询返回实体集合
        /// </summary>
        /// <returns>返回IList泛型集合</returns>
        public IList<Employees> GetList(Expression<Func<Employees, bool>> whereLambda)
        {
            using (NorthwindContext db = new NorthwindContext())
            {
                return db.Employeess.Where<Employees>(whereLambda).ToList();
            }
        }

        /// <summary>
        /// 根据LambdaExpression查询返回实体集合
        /// </summary>
        /// <returns>返回IList泛型集合</returns>
        public IList<Employees> GetList<S>(int top, Expression<Func<Employees, bool>> whereLambda, Expression<Func<Employees, S>> orderLambda, bool isAsc = false)
        {
            using (NorthwindContext db = new NorthwindContext())
            {
                // Unlike the other overloads, a top below 1 becomes 1 here, so 0 returns a single
                // row.
                if (top < 1) top = 1;
                // isAsc defaults to false, so callers get descending order unless they ask
                // otherwise.
                if (isAsc)
                {
                    return db.Employeess.Where<Employees>(whereLambda).OrderBy<Employees, S>(orderLambda).Take(top).ToList();
                }
                else
                {
                    return db.Employeess.Where<Employees>(whereLambda).OrderByDescending<Employees, S>(orderLambda).Take(top).ToList();
                }
            }
        }

        /// <summary>
        /// 根据SQL条件查询返回实体集合
        /// </summary>
        /// <returns>返回IList泛型集合</returns>
        public IList<Employees> GetListUseSQL(string conditionSQL, string orderSQL = null, int top = 0)
        {
            // conditionSQL and orderSQL are pasted in as given after the [me] alias. For example,
            // top 5, "[me].City = 'London'" and "LastName" give SELECT TOP 5 with the fixed column
            // list, FROM [Employees] AS [me] WHERE [me].City = 'London' ORDER BY LastName.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("SELECT ");
            if (top > 0) strSql.AppendFormat(" TOP {0} ", top);
            
            strSql.Append(" [me].[EmployeeID]");
            strSql.Append(",[me].[LastName]");
            strSql.Append(",[me].[FirstName]");
            strSql.Append(",[me].[Title]");
            strSql.Append(",[me].[TitleOfCourtesy]");
            strSql.Append(",[me].[BirthDate]");
            strSql.Append(",[me].[HireDate]");
            strSql.Append(",[me].[Address]");
            strSql.Append(",[me].[City]");
            strSql.Append(",[me].[Region]");
            strSql.Append(",[me].[PostalCode]");
            strSql.Append(",[me].[Country]");
            strSql.Append(",[me].[HomePhone]");
            strSql.Append(",[me].[Extension]");
            strSql.Append(",[me].[Photo]");
            strSql.Append(",[me].[Notes]");
            strSql.Append(",[me].[ReportsTo]");
            strSql.Append(",[me].[PhotoPath]");
            
            strSql.Append(" FROM [Employees] AS [me] ");
            if (!String.IsNullOrEmpty(conditionSQL)) strSql.AppendFormat(" WHERE {0}", conditionSQL);
            if (!String.IsNullOrEmpty(orderSQL)) strSql.AppendFormat(" ORDER BY {0}", orderSQL);
            string strSqlQuery = strSql.ToString();
            DataTable dt = DBUtil.GetDataTable(strSqlQuery);
            IList<Employees> list = new List<Employees>();
            // A null or empty table yields an empty list rather than null.
            if (dt != null && dt.Rows.Count > 0)
            {
                int k = dt.Columns.Count;
                for (int i = 0; i < dt.Rows.Count; i++)
				{
                    Employees m = new Employees();
                    for (int j = 0; j < k; j++)
                    {
                        // Columns map to properties by exact column name. DBNull cells are
                        // skipped, so those properties keep their defaults.
                        PropertyInfo pi = m.GetType().GetProperty(dt.Columns[j].ColumnName, BindingFlags.Instance | BindingFlags.Public);
                        if (pi != null)
                        {
                            if (dt.Rows[i][j] != DBNull.Value)
                            {
                                // The cell's CLR type must match the property type, or SetValue
                                // throws.
                                pi.SetValue(m, dt.Rows[i][j],null);
                            }
                        }
					}
					list.Add(m);
				}
			}
			return list;
        }

        /// <summary>
        /// 根据SQL条件查询返回数据表
        /// </summary>
        /// <returns>返回DataTable</returns>
        public DataTable GetTableUseSQL(int top, string selector,string conditionSQL, string orderSQL)
        {
            // selector is raw column text, and the table has no alias, so conditions and ordering
            // must use bare column names.
            StringBuilder strSql = new StringBuilder("SELECT ");
            if (top > 0) strSql.AppendFormat(" TOP {0} ", top);
            if (String.IsNullOrEmpty(selector) || selector == "*") strSql.Append(TableFields);
            else strSql.Append(selector);
            strSql.AppendFormat(" FROM {0}", TableName);
            if (!String.IsNullOrEmpty(conditionSQL)) strSql.AppendFormat(" WHERE {0}", conditionSQL);
            if (!String.IsNullOrEmpty(orderSQL)) strSql.AppendFormat(" ORDER BY {0}", orderSQL);
            DataTable dt = DBUtil.GetDataTable(strSql.ToString());
            return dt;
        }

        /// <summary>
        /// 根据LINQ查询返回实体集合<泛型>，带分页总记录功能
        /// </summary>
        /// <returns>返回IList泛型集合</returns>
        public IList<Employees> GetPage(int pageSize, int pageIndex, string conditionLinq, bool isAsc, string propertyName, out int total)
        {
            using (NorthwindContext db = new NorthwindContext())
            {
                total = 0;
                // Bad arguments are normalised rather than rejected: a page size below 1 becomes
                // 10, a negative index becomes 0 (pages are zero-based), and a missing sort
                // property falls back to EmployeeID.
                if (pageSize <1 ) pageSize=10;
                if (pageIndex < 0) pageIndex = 0;
                if (string.IsNullOrEmpty(propertyName)) propertyName = "EmployeeID";

                IQueryable<Employees> q;
                if (String.IsNullOrEmpty(conditionLinq))
                {
                    // Ordering is mandatory because EF6 only allows Skip on sorted input. Count
                    // ignores the ordering, so total is the full filtered row count.
                    q = isAsc ? db.Employeess.OrderBy(propertyName + " ASC") : db.Employeess.OrderBy(propertyName + " DESC");
                    total = q.Count();
                }
                else
                {
                    q = isAsc ? db.Employeess.Where(conditionLinq).OrderBy(propertyName + " ASC") : db.Employeess.Where(conditionLinq).OrderBy(propertyName + " DESC");
                    total = q.Count();
                }
                // With pageSize 10 and pageIndex 2, rows 21–30 are returned. Count and page are
                // two separate database round trips.
                var list = q.Skip(pageSize * pageIndex).Take(pageSize).ToList();
                return list;
            }
        }

        /// <summary>
        /// 根据SQL条件分页查询（调用通用分页公共方法），首页或未给出总数时带分页总记录功能
        /// </summary>
        /// <returns>返回Hashtable散列表，data为数据集合，total为总记录数</returns>
        public Hashtable GetPages(int pageSize, int pageIndex, string conditionSQL, bool isAsc, string sortField,
            int total, bool bStatistics = false)
        {

            // The SELECT and COUNT texts share the same WHERE clause. The sort clause is kept
            // apart and passed to DBUtil.GetPages on its own.
            StringBuilder strTableQuery = new StringBuilder();
            strTableQuery.Append("SELECT ");

            strTableQuery.Append(" [me].[EmployeeID]");
            strTableQuery.Append(",[me].[LastName]");
            strTableQuery.Append(",[me].[FirstName]");
            strTableQuery.Append(",[me].[Title]");
            strTableQuery.Append(",[me].[TitleOfCourtesy]");
            strTableQuery.Append(",[me].[BirthDate]");
            strTableQuery.Append(",[me].[HireDate]");
            strTableQuery.Append(",[me].[Address]");
            strTableQuery.Append(",[me].[City]");
            strTableQuery.Append(",[me].[Region]");
            strTableQuery.Append(",[me].[PostalCode]");
            strTableQuery.Append(",[me].[Country]");
            strTableQuery.Append(",[me].[HomePhone]");
            strTableQuery.Append(",[me].[Extension]");
            strTableQuery.Append(",[me].[Photo]");
            strTableQuery.Append(",[me].[Notes]");
            strTableQuery.Append(",[me].[ReportsTo]");
            strTableQuery.Append(",[me].[PhotoPath]");

            strTableQuery.Append(" FROM [Employees] AS [me] ");
            string strSqlQuery = strTableQuery.ToString();

            string strCountTable = "Select Count(*) FROM [Employees] AS [me] ";
            if (!String.IsNullOrEmpty(conditionSQL))
            {
                strSqlQuery = strSqlQuery + " WHERE " + conditionSQL;
                strCountTable = strCountTable + " WHERE " + conditionSQL;
            }

            //构造排序字段
            string strSort = "";
            // The sort text is used as given, and " desc" is appended when isAsc is false:
            // "HireDate" becomes " ORDER BY HireDate desc". With no sortField, isAsc has no
            // effect.
            if (!String.IsNullOrEmpty(sortField))
            {
                strSort = " ORDER BY " + sortField;
                if (!isAsc) strSort += " desc";
            }
            Hashtable rtn = new Hashtable();
            IList<Hashtable> list = new List<Hashtable>();
            // The overload with a count query runs only on the first page or when the caller
            // passes total 0. Otherwise the caller's total is returned unchanged, even if it is
            // out of date. Statistics are merged only in this branch.
            if (pageIndex == 0 || total == 0)
            {
                list = DBUtil.GetPages(pageSize, pageIndex, strSqlQuery, strCountTable, strSort, out total, "");
                if (bStatistics)
                {
                    // GetStatistics returns an empty table, so this loop adds no keys.
                    Hashtable hash = GetStatistics(conditionSQL);
                    foreach (DictionaryEntry item in hash)
                    {
                        rtn[item.Key.ToString()] = item.Value;
                    }
                }
            }
            else
            {
                list = DBUtil.GetPages(pageSize, pageIndex, strSqlQuery, strSort, "");
            }
            // data and total are written last, so they overwrite any statistics entries with the
            // same key.
            rtn["data"] = list;
            rtn["total"] = total;
            return rtn;
        }


        /// <summary>
        /// Returns a new empty Hashtable whatever the condition. GetPages copies its entries into
        /// the result under Key.ToString().
        /// </summary>
        private Hashtable GetStatistics(string conditionSQL)
        {
            Hashtable rtn = new Hashtable();
            return rtn;
        }
        #region  /////添加，修改，删除 数据方法

        /// <summary>
        /// 保存到数据库[Employees]表；成功返回true，失败返回false
        /// </summary>
        /// <param name="model">插入实体</param>
        public bool Insert(Employees model)
        {
            if (model == null)
            {
                strLastErr = "要保存的对象为null";
                return false;
            }
            using (NorthwindContext db = new NorthwindContext())
            {
                // Only SaveChanges is inside the try, so an exception from Add reaches the caller.
                db.Employeess.Add(model);
                try
                {
                    // SaveChanges returns the number of state entries written, so true means at
                    // least one row was inserted.
                    return (db.SaveChanges() > 0);
                }
                catch (DbEntityValidationException dbEx)
                {
                    // Only the first validation error of the first failing entity is reported, as
                    // property name plus message. It is logged directly with "Insert()" rather
                    // than through SetLastError.
                    DbEntityValidationResult vs = dbEx.EntityValidationErrors.First<DbEntityValidationResult>();
                    DbValidationError ve = vs.ValidationErrors.First<DbValidationError>();
                    strLastErr = "属性"+ve.PropertyName+"错误：" + ve.ErrorMessage;
                    LogHelper.CreateLog(strLastErr, this.ToString(), "Insert()", "", "oa");
                    return false;
                }
                catch (Exception exs)
                {
                    SetLastError(exs);
                    return false;
                }
            }
        }

        /// <summary>
        /// 修改数据库，成功返回true，失败返回false
        /// </summary>
        /// <param name="model">修改的实体</param>
        public bool Update(Employees model)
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
                    // The stored row is loaded, and the model's values are applied to it through
                    // DataValidator.UpdateDifferent. If the copy leaves every value as loaded,
                    // SaveChanges writes nothing and returns 0, so Update returns false with
                    // strLastErr untouched.
                    Employees find = db.Employeess.Find(model.EmployeeID);
                    //将model的值copy给find
                    String[] cols = DataValidator.UpdateDifferent( find,model);
                    return (db.SaveChanges() > 0);
                }
                catch (DbEntityValidationException dbEx)
                {
                    DbEntityValidationResult vs = dbEx.EntityValidationErrors.First<DbEntityValidationResult>();
                    DbValidationError ve = vs.ValidationErrors.First<DbValidationError>();
                    strLastErr = "属性" + ve.PropertyName + "错误：" + ve.ErrorMessage;
                    LogHelper.CreateLog(strLastErr, this.ToString(), "Update()", "", "oa");
                    return false;
                }
                catch (Exception exs)
                {
                    SetLastError(exs);
                    return false;
                }
            }
        }

        /// <summary>
        /// 修改数据库指定的列，成功返回true，失败返回false
        /// </summary>
        /// <param name="model">修改的实体</param>
        /// <param name="SetKes">修改列名称数组</param>
        /// <param name="FilterKeys">过滤列名称数组</param>
        public bool UpdateForm(Employees model, String[] SetKes=null, String[] FilterKeys = null)
        {
            if (model == null)
            {
                strLastErr = "要保存的对象为null";
                return false;
            }
            // A null or empty list of property names is refused before any database work.
            if (SetKes == null || (SetKes != null && SetKes.Length == 0))
            {
                strLastErr = "没有指订要修改的属性名称集合";
                return false;
            }
            using (NorthwindContext db = new NorthwindContext())
            {
                try
                {
                    // Entry attaches the detached model to the new context, and Unchanged clears
                    // every modified flag. Only the listed properties are flagged, so the UPDATE
                    // keyed by EmployeeID writes only those columns and leaves other values on
                    // model unwritten. For example, SetKes {"City","Region"} writes just those
                    // two.
                    DbEntityEntry<Employees> entry = db.Entry(model);
                    entry.State = EntityState.Unchanged;
                    for (int i = 0; i < SetKes.Length; i++)
                    {
                        if (String.IsNullOrEmpty(SetKes[i])) continue;
                        // FilterKeys removes names from SetKes. With SetKes {"City","EmployeeID"}
                        // and FilterKeys {"EmployeeID"}, only City is flagged.
                        if (FilterKeys != null && FilterKeys.Contains(SetKes[i])) continue;

                        // A name that is not a property of Employees makes Property throw. The
                        // general catch below records that.
                        entry.Property(SetKes[i]).IsModified = true;
                    }
                    // If every name was skipped, nothing is flagged, SaveChanges returns 0 and the
                    // result is false.
                    return (db.SaveChanges() > 0);
                }
                catch (DbEntityValidationException dbEx)
                {
                    DbEntityValidationResult vs = dbEx.EntityValidationErrors.First<DbEntityValidationResult>();
                    DbValidationError ve = vs.ValidationErrors.First<DbValidationError>();
                    strLastErr = "属性" + ve.PropertyName + "错误：" + ve.ErrorMessage;
                    LogHelper.CreateLog(strLastErr, this.ToString(), "UpdateForm()", "", "oa");
                    return false;
                }
                catch (Exception exs)
                {
                    SetLastError(exs);
                    return false;
                }
            }
        }

        /// <summary>
        /// 从数据库中通过主键删除[Employees]，成功返回true，失败返回false
        /// </summary>
        /// <param name="Keys">要删除记录的主键，多个以逗号分隔</param>
        public bool Delete(string Keys, string CompanyCode = null, string OpMaker = null)
        {
            if (string.IsNullOrEmpty(Keys))
            {
                strLastErr = "参数为空值";
                return false;
            }

            using (NorthwindContext db = new NorthwindContext())
            {
                bool bDelete = false;
                // A single key goes through Convert.ToInt32 outside any try, so non-numeric text
                // throws to the caller instead of returning false.
                if (Keys.IndexOf(",") < 0)
                {
                    int EmployeeID = Convert.ToInt32(Keys);
                    Employees deleteEmployees = db.Employeess.Find(EmployeeID);
                    if (deleteEmployees != null)
                    {
                        db.Employeess.Remove(deleteEmployees);
                        bDelete = true;
                    }
                    else
                    {
                        strLastErr = string.Format("没有找到EmployeeID={0}记录", Keys);
                    }
                }
                else
                {
                    // Empty entries are dropped, so "3,,7," yields ids 3 and 7. Ids with no row
                    // are skipped without a message. bDelete becomes true once any id is found.
                    string[] arrKeys = Keys.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    for (int i = arrKeys.Length - 1; i >= 0; i--)
                    {
                        int EmployeeID = Convert.ToInt32(arrKeys[i]);
                        Employees deleteEmployees = db.Employeess.Find(EmployeeID);
                        if (deleteEmployees != null)
                        {
                            db.Employeess.Remove(deleteEmployees);
                            if (!bDelete) bDelete = true;
                        }
                    }
                }
                // All removals go out in one SaveChanges, which EF6 runs in a transaction, so a
                // failure deletes none. If no listed id was found, false is returned with no
                // message for a list.
                if (bDelete)
                {
                    try
                    {
                        return (db.SaveChanges() > 0);
                    }
                    catch (Exception exs)
                    {
                        SetLastError(exs);
                        return false;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// 从数据库中通过主键删除[Employees]，成功返回true，失败返回false
        /// </summary>
        /// <param name="Keys">要删除记录的主键，多个以逗号分隔</param>
        public bool Delete(string Keys, out IList<string> files, string OpMaker = null)
        {
            // files is always an empty list. The call delegates to the other Delete without
            // company or operator values.
            files = new List<string>();
            return Delete(Keys, null, null);
        }

        /// <summary>
        /// 保存到数据库，成功返回true，失败返回false
        /// </summary>
        /// <param name="model">根据实体状态进行更新操作</param>
        public bool Save(Employees model)
        {
            // A null model returns false without setting strLastErr.
            if (model == null) return false;

            // An EmployeeID of 0 means a new row and goes to Insert. Any other id goes to Update,
            // which loads the stored row by that id.
            if (model.EmployeeID == 0)
            {
                return this.Insert(model);
            }
            else
            {
                return this.Update(model);
            }
        }
        #endregion

        #region  /////添加，修改，删除 数据方法

        /// <summary>
        /// 保存到数据库，成功返回true，失败返回false
        /// </summary>
        /// <param name="models">根据实体状态进行更新操作</param>
        public bool Save(IList<Employees> models)
        {
            if (models == null || models.Count == 0)
            {
                strLastErr = "要保存的对象为null或者数量为0";
                return false;
            }
            using (NorthwindContext db = new NorthwindContext())
            {
                int Counter = 0;
                // All models share one context and are routed by exact, case-sensitive _state
                // text. Both the text "null" and "added" mean insert. A null reference or any
                // other value is skipped. States {"added", null, "removed"} give Counter 2.
                for (int i = models.Count - 1; i >= 0; i--)
                {
                    Employees model = models[i];
                    if (model._state == "null" || model._state == "added")
                    {
                        db.Employeess.Add(model);
                        Counter++;
                    }
                    else if (model._state == "modified")
                    {
                        // Marking the whole entity Modified writes every column from the model,
                        // not only changed ones.
                        db.Entry<Employees>(model).State = EntityState.Modified;
                        Counter++;
                    }
                    else if (model._state == "removed")
                    {
                        // Attach then Remove deletes by key without first loading the row.
                        db.Employeess.Remove(db.Employeess.Attach(model));
                        Counter++;
                    }
                }
                try
                {
                    if (Counter > 0)
                    {
                        // Every model's _state is cleared after SaveChanges returns, skipped ones
                        // included and even when nothing was written. If SaveChanges throws, the
                        // states are kept for a retry.
                        bool saved = (db.SaveChanges() > 0);
                        foreach (var m in models) m._state = null; //保存成功后清空_state
                        return saved;
                    }
                    else
                    {
                        // Reached when no model carried a recognised _state.
                        strLastErr = "没有需要更新的数据";
                        return false;
                    }
                }
                catch (Exception exs)
                {
                    SetLastError(exs);
                    return false;
                }
            }
        }
        #endregion
    }
    #endregion
}
