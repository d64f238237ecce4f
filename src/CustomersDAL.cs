/*
 * Reads and writes rows of the Customers table in two ways. The first uses Entity Framework
 * through a NorthwindContext that each method creates and disposes itself; these methods filter
 * and sort with Dynamic LINQ strings or lambda expressions, and write with Add, Remove, entry
 * states and SaveChanges. The second builds T-SQL text with StringBuilder and passes it to DBUtil.
 * Failures come back as false, null or an empty result, and the message is stored in strLastErr,
 * which GetLastError returns. Save looks a key up with GetOne first, and then calls Insert or
 * Update.
 */
using System;
using System.Text;
using System.Data;
using System.Data.Entity;
using System.Data.Entity.Validation;
using System.Linq;
using System.Linq.Expressions;
using System.Collections.Generic;
using System.Collections;
using System.Linq.Dynamic.Core;


using System.Reflection;

using Northwind.IDAL;
using Northwind.Model;
using Northwind.DAL.Common;


namespace Northwind.DAL
{
    /// <summary>
    ///客户  数据集管理类.
    /// </summary>
    public class CustomersDAL : ICustomers
    {
        /// <summary>
        /// Only GetTableUseSQL uses this, in its FROM clause without the [me] alias, so its
        /// conditions must name columns without a prefix.
        /// </summary>
        private const string TableName = "Customers";//数据库表名
        private const string TableFields = "CustomerID"
                             + ",CompanyName"
                             + ",PassWord"
                             + ",ContactName"
                             + ",ContactTitle"
                             + ",Address"
                             + ",City"
                             + ",Region"
                             + ",PostalCode"
                             + ",Country"
                             + ",Phone"
                             + ",Fax" 
                              ;        //表字段清单
        /// <summary>
        /// 构造函数
        /// </summary>
        public CustomersDAL()
        {
      }
        /// <summary>
        /// Shared by every call on one instance. Failures overwrite it and nothing resets it, so
        /// after a later success it can still hold an old message.
        /// </summary>
        private string strLastErr = "";//最后错误信息
        /// <summary>
        /// 获取最后的一个错误
        /// </summary>
        /// <returns></returns>
        public string GetLastError()
        {
            return strLastErr;
        }
        /// <summary>
        /// 设置错误信息
        /// </summary>
        /// <param name="ex"></param>
        /// <param name="methodName"></param>
        /// <param name="companyCode"></param>
        private void SetLastError(Exception ex, string methodName = "", string companyCode = "")
        {
            // GetBaseException walks InnerException to the innermost exception. When EF wraps a
            // database error, the message from the database is the one that gets stored.
            Exception baseE = ex.GetBaseException();
            strLastErr = (baseE == null ? ex.Message : baseE.Message);
            // The class does not override ToString, so the log gets the full type name
            // Northwind.DAL.CustomersDAL as its source.
            Common.LogHelper.CreateLog(strLastErr, this.ToString(), methodName, companyCode);
        }

//--------------获取一条记录 start.---------------------------- 
        /// <summary>
        /// 获取一条记录
        ///</summary>
        public Customers GetOne(string CustomerID,string state="all")
        {
            using (NorthwindContext dbEntity = new NorthwindContext())
            {
                Customers model = null;
                // Find checks tracked entities first and then queries by primary key. The context
                // is brand new, so this always goes to the database.
                model=dbEntity.Customerss.Find(CustomerID);
                if (model == null)
                {
                    strLastErr = string.Format("没有找到CustomerID={0}记录", CustomerID);
                }
                // The entity is returned after the context is disposed, so it is no longer
                // tracked. Updates must attach it again or load it again.
                return model;
            }
        }
//--------------获取一条记录 end------------------------------ 

//--------------获取查询记录集 start. ------------------------       
        /// <summary>
        /// 获取查询记录集
        /// </summary>
        /// <param name="conditionLinq"></param>
        /// <returns></returns>
        public IList<Customers> GetList(string conditionLinq)
        {
            using (NorthwindContext context = new NorthwindContext())
            {
                if (!string.IsNullOrEmpty(conditionLinq))
                {
                    // conditionLinq is parsed by System.Linq.Dynamic.Core, for example City ==
                    // "London", and EF turns it into SQL. A null or empty string returns the whole
                    // table.
                    return context.Customerss.Where(conditionLinq).ToList();
                }
                else
                {
                    return context.Customerss.ToList();
                }
            }
        }
        /// <summary>
        /// 获取查询记录集 By 动态查询
        /// </summary>
        /// <param name="top"></param>
        /// <param name="selector"></param>
        /// <param name="conditionLinq"></param>
        /// <param name="order"></param>
        /// <returns></returns>
        public IList<Customers> GetList(int top, string selector, string conditionLinq, string order)
        {
            using (NorthwindContext context = new NorthwindContext())
            {
                // The same rule as the single-string overload applies: an empty condition means
                // every row.
                IQueryable<Customers> iq = string.IsNullOrEmpty(conditionLinq) ? context.Customerss : context.Customerss.Where(conditionLinq);

                if (!string.IsNullOrEmpty(order))
                {
                    // order is a Dynamic LINQ ordering such as "CompanyName desc, City".
                    iq = iq.OrderBy(order);
                }

                // top of 0 or less means no row limit.
                if (top > 0)
                {
                    iq = iq.Take(top);
                }

                // selector is a Dynamic LINQ projection such as new(CustomerID, CompanyName). Its
                // items have a type built at runtime and cannot be cast to Customers, so the loop
                // below copies them field by field. The query runs when foreach enumerates it,
                // while the context is still open.
                IQueryable iq_Selector = iq.Select(selector);

                IList<Customers> result=new List<Customers>();

                // The property list is read only from the first item, because every projected item
                // has the same type. idx then holds the property count.
                PropertyInfo[] pis=new PropertyInfo[0];
                int idx = 0;
                foreach (var item in iq_Selector)
                {
                    Customers model = new Customers();
                    // If the projected type has no public properties, idx stays 0. The lookup then
                    // runs again on every row, and the result is a blank Customers for each one.
                    if (idx == 0)
                    {
                        pis=item.GetType().GetProperties(BindingFlags.Instance|BindingFlags.Public);//获取所有public属性.
                        idx = pis.Length;
                    }

                    for (int i = 0; i < idx; i++)
                    {
                        // Properties are matched by exact name. A projected field with no
                        // Customers property of that name is skipped, and that property keeps its
                        // default.
                        var pi = model.GetType().GetProperty(pis[i].Name,BindingFlags.Instance|BindingFlags.Public);
                        if (pi != null)
                        {
                            // SetValue throws if a same-named property has an incompatible type,
                            // for example an alias that reuses a Customers property name for a
                            // value of another type.
                            pi.SetValue(model, pis[i].GetValue(item,null),null);
                        }
                    }

                    result.Add(model);
                }              

                return result;
            }
        }
        /// <summary>
        /// 获取查询记录集 By Lambda 
        /// </summary>
        /// <param name="whereLambda"></param>
        /// <returns></returns>
        public IList<Customers> GetList(Expression<Func<Customers, bool>> whereLambda)
        {
            using (NorthwindContext context = new NorthwindContext())
            {
                // whereLambda must be something EF can translate to SQL. If it cannot, ToList
                // throws NotSupportedException.
                return context.Customerss.Where(whereLambda).ToList();
            }
        }
        /// <summary>
        /// 获取查询记录集 By Lambda 排序
        /// </summary>
        /// <typeparam name="S"></typeparam>
        /// <param name="top"></param>
        /// <param name="whereLambda"></param>
        /// <param name="orderLambda"></param>
        /// <param name="isAsc"></param>
        /// <returns></returns>
        public IList<Customers> GetList<S>(int top, Expression<Func<Customers, bool>> whereLambda, Expression<Func<Customers, S>> orderLambda, bool isAsc=false)
        {
            using (NorthwindContext context = new NorthwindContext())
            {
                // Unlike the Dynamic LINQ overload, this one always limits rows. A top of 0 or
                // less becomes 1, so at most one row comes back.
                if (top < 1) top = 1;

                // isAsc defaults to false, so callers get descending order unless they ask
                // otherwise.
                if (isAsc)
                {
                    return context.Customerss.Where(whereLambda).OrderBy(orderLambda).Take(top).ToList();
                }
                else
                {
                    return context.Customerss.Where(whereLambda).OrderByDescending(orderLambda).Take(top).ToList();
                }
            }
        }
        /// <summary>
        /// 获取查询记录集（返回Model对象集合） By SQL 
        /// </summary>
        /// <param name="conditionSQL"></param>
        /// <param name="orderSQL"></param>
        /// <param name="top"></param>
        /// <returns></returns>
        public IList<Customers> GetListUseSQL(string conditionSQL, string orderSQL=null, int top=0)
        {
            // conditionSQL and orderSQL are pasted into the text as they are. They may name
            // columns as [me].[Col] or bare. For example, top 5, "[me].[Country]='UK'" and
            // "[me].[CompanyName]" produce SELECT TOP 5 ... FROM [Customers] AS [me] WHERE
            // [me].[Country]='UK' ORDER BY [me].[CompanyName].
            StringBuilder sqlBuilder = new StringBuilder();
            sqlBuilder.Append("SELECT ");
            // TOP is SQL Server syntax. A top of 0 or less leaves it out, so every matching row is
            // returned.
            if (top > 0) sqlBuilder.AppendFormat(" TOP {0} ", top);
            sqlBuilder.Append(" [me].[CustomerID]");
            sqlBuilder.Append(",[me].[CompanyName]");
            sqlBuilder.Append(",[me].[PassWord]");
            sqlBuilder.Append(",[me].[ContactName]");
            sqlBuilder.Append(",[me].[ContactTitle]");
            sqlBuilder.Append(",[me].[Address]");
            sqlBuilder.Append(",[me].[City]");
            sqlBuilder.Append(",[me].[Region]");
            sqlBuilder.Append(",[me].[PostalCode]");
            sqlBuilder.Append(",[me].[Country]");
            sqlBuilder.Append(",[me].[Phone]");
            sqlBuilder.Append(",[me].[Fax]");
            sqlBuilder.Append(" FROM [Customers] AS [me] ");
            if(!string.IsNullOrEmpty(conditionSQL)) sqlBuilder.AppendFormat(" WHERE {0}", conditionSQL);
            if (!string.IsNullOrEmpty(orderSQL)) sqlBuilder.AppendFormat(" ORDER BY {0}", orderSQL);
            
            string strSQL = sqlBuilder.ToString();

            DataTable dt = DBUtil.GetDataTable(strSQL);//查询数据

            IList<Customers> results = new List<Customers>();
            // A null or empty table gives an empty list, so callers always receive a list and
            // never null.
            if (dt != null && dt.Rows.Count > 0)
            {
                PropertyInfo pi = null;
                int nColCount = dt.Columns.Count;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    Customers model = new Customers();
                    for (int k = 0; k < nColCount; k++)
                    {
                        // Each column maps to the public property of the same name. GetProperty is
                        // case-sensitive here, so the column names in the SELECT list must match
                        // the property names exactly.
                        pi = model.GetType().GetProperty(dt.Columns[k].ColumnName, BindingFlags.Instance | BindingFlags.Public);
                        if (pi != null)
                        {
                            // A NULL column is skipped, so the property keeps the value that new
                            // Customers() gave it.
                            if (dt.Rows[i][k]!=DBNull.Value)
                            {
                                // The column's CLR type must be assignable to the property type,
                                // otherwise SetValue throws.
                                pi.SetValue(model, dt.Rows[i][k], null);
                            }
                            else
                            {
                                //不处理
                            }
                        }
                    }
                    results.Add(model);
                }
            }
            return results;
        }
        /// <summary>
        /// 获取查询记录集（返回DataTable） By SQL 
        /// </summary>
        /// <param name="top"></param>
        /// <param name="selector"></param>
        /// <param name="conditionSQL"></param>
        /// <param name="orderSQL"></param>
        /// <returns></returns>
        public DataTable GetTableUseSQL(int top, string selector, string conditionSQL, string orderSQL)
        {
            // An empty selector or "*" selects every column. Any other selector is used as the
            // column list as written, for example "CustomerID,City".
            StringBuilder sqlBuilder = new StringBuilder("SELECT ");
            if (top > 0) sqlBuilder.AppendFormat(" TOP {0} ", top);
            if (string.IsNullOrEmpty(selector) || selector == "*") sqlBuilder.Append("*");
            else sqlBuilder.Append(selector);
            sqlBuilder.AppendFormat(" FROM {0}", TableName);
            if(!string.IsNullOrEmpty(conditionSQL)) sqlBuilder.AppendFormat(" WHERE {0}", conditionSQL);
            if (!string.IsNullOrEmpty(orderSQL)) sqlBuilder.AppendFormat(" ORDER BY {0}", orderSQL);
            return Northwind.DAL.Common.DBUtil.GetDataTable(sqlBuilder.ToString());
        }

//-------------------------LINQ分页查询 start--------------------
        /// <summary>
        /// 获取记录集－分页查询
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="conditionLinq"></param>
        /// <param name="isAsc"></param>
        /// <param name="propertyName"></param>
        /// <param name="total"></param>
        /// <returns></returns>
        public IList<Customers> GetPage(int pageSize, int pageIndex, string conditionLinq, bool isAsc, string propertyName, out int total)
        {
            // pageIndex counts from zero. With pageSize 20 and pageIndex 2, Skip(40).Take(20)
            // returns rows 41 to 60 of the ordered set.
            using (NorthwindContext context = new NorthwindContext())
            {
                total = 0;
                // Bad inputs are corrected rather than rejected: pageSize falls back to 10, a
                // negative pageIndex to 0, and an empty propertyName to CustomerID.
                if (pageSize < 1) pageSize = 10;
                if (pageIndex < 0) pageIndex = 0;
                if (string.IsNullOrEmpty(propertyName)) propertyName = "CustomerID";
                IQueryable<Customers> iq;

                if (string.IsNullOrEmpty(conditionLinq))
                {
                    // An ordering is always applied because EF refuses Skip on a query that is not
                    // ordered. propertyName plus " ASC" or " DESC" is parsed by Dynamic LINQ.
                    iq = isAsc == true ? context.Customerss.OrderBy(propertyName + " ASC")
                                        : context.Customerss.OrderBy(propertyName + " DESC");
                    // total counts every matching row before paging. This is a separate COUNT
                    // query from the page query below.
                    total = iq.Count();
                }
                else
                {
                    iq = isAsc == true ? context.Customerss.Where(conditionLinq).OrderBy(propertyName + " ASC")
                                        : context.Customerss.Where(conditionLinq).OrderBy(propertyName + " DESC");
                    total = iq.Count();
                }
                // The page query runs here, so two database round trips are made per call.
                IList<Customers> results = iq.Skip(pageSize * pageIndex).Take(pageSize).ToList();
                return results;
            }

        }
//-------------------------LINQ分页查询 end----------------------

//---------------------SQL分页通用查询 start----------------------
        /// <summary>
        /// 获取记录集－分页查询
        /// </summary>
        /// <param name="pageSize">每页显示的记录数</param>
        /// <param name="pageIndex">当前页的索引</param>
        /// <param name="conditionSQL">查询条件</param>
        /// <param name="isAsc">是否升序</param>
        /// <param name="sortField">排序字段</param>
        /// <param name="total">总记录数，为0则重新查询总记录数</param>
        /// <param name="bStatistics">是否获取统计信息</param>
        /// <returns></returns>
        public Hashtable GetPages(int pageSize, int pageIndex, string conditionSQL, bool isAsc, string sortField, int total, bool bStatistics=false)
        {           

            // Builds a data query and a count query that share the same FROM and WHERE. The ORDER
            // BY text is passed to DBUtil separately from the query.
            StringBuilder sqlBuilder = new StringBuilder();
            sqlBuilder.Append("SELECT ");
            sqlBuilder.Append(" [me].[CustomerID]");
            sqlBuilder.Append(",[me].[CompanyName]");
            sqlBuilder.Append(",[me].[PassWord]");
            sqlBuilder.Append(",[me].[ContactName]");
            sqlBuilder.Append(",[me].[ContactTitle]");
            sqlBuilder.Append(",[me].[Address]");
            sqlBuilder.Append(",[me].[City]");
            sqlBuilder.Append(",[me].[Region]");
            sqlBuilder.Append(",[me].[PostalCode]");
            sqlBuilder.Append(",[me].[Country]");
            sqlBuilder.Append(",[me].[Phone]");
            sqlBuilder.Append(",[me].[Fax]");
            sqlBuilder.Append(" FROM [Customers] AS [me] ");

            string sqlPagingDataTable = sqlBuilder.ToString();

            string sqlCountTable = "Select Count(*) FROM [Customers] AS [me] ";

            if (!string.IsNullOrEmpty(conditionSQL))
            {
                sqlPagingDataTable += @" WHERE " + conditionSQL;
                sqlCountTable += @" WHERE " + conditionSQL;
            }

            string strOrderBy = "";
            // With an empty sortField, strOrderBy stays empty and isAsc has no effect.
            if (!string.IsNullOrEmpty(sortField))
            {
                strOrderBy = " ORDER BY " + sortField;
                if (!isAsc) strOrderBy += " desc";
            }

            Hashtable hashResults=new Hashtable();
            IList<Hashtable> listResult = new List<Hashtable>();

            // total works as a cached count. On page 0, or when total is 0, the count query runs
            // and total is replaced. On any other page the caller's total is trusted and returned
            // unchanged.
            if (pageIndex == 0 || total==0)
            {
                listResult=DBUtil.GetPages(pageSize, pageIndex, sqlPagingDataTable, sqlCountTable, strOrderBy, out total);
                // Statistics are gathered only in the branch that recounts, so later pages never
                // carry them.
                if (bStatistics)
                {
                    Hashtable hashTemp = GetStatistics(conditionSQL);//获取统计信息
                    foreach (DictionaryEntry deTemp in hashTemp)
                    {
                        // Statistics keys are copied in before data and total are set, so a
                        // statistics key named data or total would be overwritten.
                        hashResults[deTemp.Key.ToString()] = deTemp.Value;
                    }
                }
            }
            else
            {
                listResult= DBUtil.GetPages(pageSize, pageIndex, sqlPagingDataTable, strOrderBy);               
            }

            // The caller reads the rows from key data and the row count from key total. The caller
            // should pass total back on later pages to skip recounting.
            hashResults["data"] = listResult;
            hashResults["total"] = total;
                        
            return hashResults;
        }

        private Hashtable GetStatistics(string conditionSQL)
		{
			Hashtable hashResults=new Hashtable();
			
			return hashResults;
		}
//---------------------SQL分页通用查询 end----------------------

//----------------------保存更新一条记录 start-------------------
        /// <summary>
        /// 添加一条记录
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool Insert(Customers model)
        {
            // A null model is rejected before any context is created, and the message is stored
            // for GetLastError.
            if (model == null)
            {
                strLastErr = "要保存的对象为null";
                return false;
            }
            using (NorthwindContext context = new NorthwindContext())
            {
                // Add marks the entity as Added, and SaveChanges then issues the INSERT.
                context.Customerss.Add(model);
                try
                {
                    // Returns true when at least one row was written.
                    return context.SaveChanges() > 0;
                }
                catch (DbEntityValidationException ex)
                {
                    // Only the first error of the first invalid entity is reported. It is logged
                    // directly because the message is built from the validation error, not from an
                    // exception.
                    var err = ex.EntityValidationErrors.First().ValidationErrors.First();
                    strLastErr = "属性" + err.PropertyName + "错误：" + err.ErrorMessage;
                    LogHelper.CreateLog(strLastErr, this.ToString(), "Insert()");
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
        /// 更新一条记录(处理不同的项)
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool Update(Customers model)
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
                    // Find loads the current row, so the context holds its original values for
                    // comparison.
                    Customers target=context.Customerss.Find(model.CustomerID);

                    string[] updatedProps = DataValidator.UpdateDifferent<Customers>(target, model);//这里传入参照的旧对象就行;

                    // If target's values end up equal to the values Find loaded, no row is
                    // written. The method then returns false even though nothing failed.
                    return context.SaveChanges() > 0;
                }
                catch (DbEntityValidationException ex)
                {
                    var err = ex.EntityValidationErrors.First().ValidationErrors.First();
                    strLastErr = "属性" + err.PropertyName + "错误：" + err.ErrorMessage;
                    LogHelper.CreateLog(strLastErr, this.ToString(), "Update()");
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
        /// 更新一条记录(指定项进行更新)
        /// </summary>
        /// <param name="model"></param>
        /// <param name="SetKes"></param>
        /// <param name="FilterKeys"></param>
        /// <returns></returns>
        public bool UpdateForm(Customers model, string[] SetKes=null, string[] FilterKeys = null)
        {
            if (model == null)
            {
                strLastErr = "要保存的对象为null";
                return false;
            }
            // At least one property name is required, because with none the UPDATE would have
            // nothing to write.
            if (SetKes == null || (SetKes != null && SetKes.Length == 0))
            {
                strLastErr = "没有指订要修改的属性名称集合";
                return false;
            }

            using (NorthwindContext context = new NorthwindContext())
            {
                try                
                {
                    // Attaching model as Unchanged means no column is written unless it is marked
                    // below. model's key must already be set, and no row is read first.
                    System.Data.Entity.Infrastructure.DbEntityEntry<Customers> entry = context.Entry(model);
                    entry.State = System.Data.Entity.EntityState.Unchanged;

                    // Only the named properties are written, using model's current values. The
                    // other columns keep what the database has, even if model differs. Example:
                    // SetKes {"City","Phone"} with FilterKeys {"Phone"} updates City only.
                    for (int i = 0; i < SetKes.Length; i++)
                    {
                        // Null or empty names are skipped.
                        if (!string.IsNullOrEmpty(SetKes[i]))
                        {
                            //过滤不允许修改的值
                            if (FilterKeys != null && FilterKeys.Contains(SetKes[i]))
                            {
                                continue;//不处理

                            }
                            // A name that is not a Customers property throws ArgumentException.
                            // Marking the key property throws InvalidOperationException. Both are
                            // caught below and reported through SetLastError.
                            entry.Property(SetKes[i]).IsModified = true;
                        }
                    }

                    // If every name was filtered out, nothing is modified, SaveChanges writes no
                    // rows, and the result is false.
                    return context.SaveChanges() > 0; 
                }
                catch (DbEntityValidationException ex)
                {
                    var err = ex.EntityValidationErrors.First().ValidationErrors.First();
                    strLastErr = "属性" + err.PropertyName + "错误：" + err.ErrorMessage;
                    LogHelper.CreateLog(strLastErr, this.ToString(), "UpdateForm()");
                    return false;
                }
                catch (Exception ex)
                {
                    SetLastError(ex);
                    return false;
                }
                
            }
        }
//----------------------保存更新一条记录 end--------------------- 

//----------------------删除记录 start----------------------------
        /// <summary>
        /// 删除指定的记录
        /// </summary>
        /// <param name="Keys"></param>
        /// <param name="CompanyCode"></param>
        /// <param name="OpMaker"></param>
        /// <returns></returns>
        public bool Delete(string Keys, string CompanyCode = null, string OpMaker = null)
        {
            // Keys is either one CustomerID or a comma-separated list of them.
            if (string.IsNullOrEmpty(Keys))
            {
                strLastErr = "参数为空值";
                return false;
            }

            using (NorthwindContext context = new NorthwindContext())
            {
                bool bChanged = false;

                // A single key that is not found sets a message. In the list path, missing keys
                // are skipped without any message.
                if (Keys.IndexOf(",") < 0)//测试是否带有多个主键ID,如果没有则直接更新
                {
                    string id = Keys;
                    Customers model = context.Customerss.Find(id);
                    if (model != null)
                    {
                        context.Customerss.Remove(model);//setp1:从EF中删除记录
                        bChanged = true;
                    }
                    else
                    {
                        strLastErr = string.Format("没有找到CustomerID={0}记录", Keys);
                    }
                }
                else
                {
                    // IDs are used exactly as split, with no trimming. "ALFKI, ANATR" looks up
                    // "ALFKI" and " ANATR".
                    string[] ids =Keys.Split(new char[]{','});
                    // Every removal joins the same context, so all of them are committed together
                    // by the single SaveChanges below.
                    for (int i = ids.Length - 1; i >= 0; i--)
                    {
                        string id = ids[i];
                        Customers model = context.Customerss.Find(id);
                        if (model != null)
                        {
                            context.Customerss.Remove(model);//setp1:从EF中删除记录
                            if (!bChanged) bChanged = true;
                        }
                    }
                }

                // When no key matched, the database is not touched and false is returned. In the
                // list path strLastErr is left as it was.
                if (bChanged)
                {
                    try
                    {
                        // EF runs all the deletes of one SaveChanges in one transaction, so either
                        // all of them apply or none do. The result is true if any row was deleted.
                        return context.SaveChanges() > 0;//setp2:执行对象更新;
                    }
                    catch (Exception ex)
                    {
                        SetLastError(ex);
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            
        }
        /// <summary>
        /// 删除指定的记录(返回删除的文件列表)
        /// </summary>
        /// <param name="Keys"></param>
        /// <param name="files"></param>
        /// <param name="OpMaker"></param>
        /// <returns></returns>
        public bool Delete(string Keys, out IList<string> files, string OpMaker = null)
        {
            // files is always returned as an empty list. The result is that of the three-argument
            // Delete for the same Keys.
            files = new List<string>();

            return this.Delete(Keys, null, null);
        }
//----------------------删除记录 end------------------------------  

//----------------------添加/更新一条记录 start--------------------
        /// <summary>
        /// 添加/更新一条记录
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool Save(Customers model)
        {
            // A null model returns false without setting strLastErr.
            if (model == null) return false;

            // An empty CustomerID or a key with no row leads to Insert, otherwise Update. GetOne
            // sets its not-found message on the way, so after a successful insert GetLastError
            // still returns that message.
            if (model.CustomerID == "" || GetOne(model.CustomerID) == null)
            {
                return this.Insert(model);
            }
            else
            {
                return this.Update(model);
            }
        }
        /// <summary>
        /// 添加多个业务对象
        /// </summary>
        /// <param name="models"></param>
        /// <returns></returns>
        public bool Save(IList<Customers> models)
        {
            if (models == null || models.Count == 0)
            {
                strLastErr = "要保存的对象为null或者数量为0";
                return false;
            }

            using (NorthwindContext context = new NorthwindContext())
            {
                int iCount = 0;
                // All changes are collected on one context, and each item's _state chooses the
                // action. _state is compared with the text "null", so an item whose _state is a
                // null reference matches no branch and is left out.
                for (int i = models.Count - 1; i >= 0; i--)
                {
                    Customers model = models[i];

                    if (model._state == "null" || model._state == "added")
                    {
                        context.Customerss.Add(model);//setp1:从EF中加入新的记录
                        iCount++;
                    }
                    else if (model._state == "modified")
                    {
                        // Marking the entity Modified writes every column from the object, unlike
                        // UpdateForm, which writes only the named properties.
                        context.Entry<Customers>(model).State = System.Data.Entity.EntityState.Modified;
                        iCount++;
                    }
                    else if (model._state == "removed")
                    {
                        // Attaching and then removing deletes by key without loading the row, so
                        // only CustomerID needs to be set.
                        context.Customerss.Remove(context.Customerss.Attach(model));
                        iCount++;
                    }
                }

                try
                {
                    // If no item had a recognized _state, the database is not touched and a
                    // message is stored.
                    if (iCount > 0)
                    {
                        // One SaveChanges commits every insert, update and delete together in one
                        // transaction.
                        bool saved = context.SaveChanges() > 0;
                        // _state is cleared on every item in the list, skipped ones included, and
                        // only after SaveChanges has not thrown. On an exception the states are
                        // kept, so the list can be saved again. After clearing, the items would be
                        // skipped by a later Save.
                        foreach (var m in models) m._state = null; //保存成功后清空_state
                        return saved;
                    }
                    else
                    {
                        strLastErr = "没有需要更新的数据";
                        return false;
                    }
                }
                catch (Exception ex)
                {
                    // Any failure, including validation errors, is reported through SetLastError
                    // with the innermost exception's message.
                    SetLastError(ex);
                    return false;
                }
            }
        }
//----------------------添加/更新一条记录 end----------------------
    }
}
