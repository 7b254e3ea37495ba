/*
 * Turns a model type and a value object into SQL work: each operation asks ModelSqlHelper for the
 * statement text and its SqlParameter array, then runs them through a data access object. Instance
 * methods use the wrapped SqlDataAccess property, which also receives the transaction calls made
 * on this object. The static overloads use a SqlDataAccess passed in by the caller and keep no
 * state. Dispose releases the wrapped access, including one handed to the constructor.
 */
using System;
using System.Data;
using System.Data.SqlClient;


namespace H.Database
{
    public class ModelSqlDataAccess : IDisposable
    {
        /// <summary>
        /// Null after the parameterless constructor until it is set; every instance operation
        /// dereferences it.
        /// </summary>
        private IDataAccess sqlDataAccess;

        public IDataAccess SqlDataAccess
        {
            get { return sqlDataAccess; }
            set { sqlDataAccess = value; }
        }

        /// <summary>
        /// Leaves SqlDataAccess null, so it must be assigned before any other member is used,
        /// Dispose included.
        /// </summary>
        public ModelSqlDataAccess()
        {
        }

        public ModelSqlDataAccess(IDataAccess da)
        {
            this.SqlDataAccess = da;
        }

        /// <summary>
        /// Creates a SqlDataAccess for the connection string, which Dispose later releases.
        /// </summary>
        public ModelSqlDataAccess(string connectionString)
        {
            this.SqlDataAccess = new SqlDataAccess(connectionString);
        }

        public virtual void ChangeSqlConnectionString(string connectionString) 
        {
            SqlDataAccess.ConnectionString = connectionString;
        }

        public void Commit()
        {
            this.SqlDataAccess.Commit();
        }

        public void Rollback()
        {
            this.SqlDataAccess.Rollback();
        }

        /// <summary>
        /// Transaction handling is delegated to the wrapped IDataAccess; begin here before the
        /// operations to group, then end with Commit or Rollback on this same object.
        /// </summary>
        public void BeginTransaction()
        {
            this.SqlDataAccess.BeginTransaction();
        }

        /// <summary>
        /// Returns false only when ExecuteNonQuery reports -1, so a statement affecting zero rows
        /// still returns true: a result of 1 or 0 gives true, -1 gives false.
        /// </summary>
        public bool Insert<TModel>(object propertiesNameAndValue)
        {
            string sql = ModelSqlHelper.GetInsertSql<TModel>(propertiesNameAndValue);
            SqlParameter[] parameters = ModelSqlHelper.GetParameters(propertiesNameAndValue);

            int affectedRows = this.SqlDataAccess.ExecuteNonQuery(sql, parameters);

            if (affectedRows != -1)
            {
                return true;
            }

            return false;
        }

        public bool Update<TModel>(object targetPropertiesNameAndValue,object changePropertiesNameAndValue) 
        {
            string sql = ModelSqlHelper.GetUpdateSql<TModel>(targetPropertiesNameAndValue, changePropertiesNameAndValue);
            // Both objects go into one array so the parameter set covers the matching values and
            // the changed values together.
            SqlParameter[] parameters = ModelSqlHelper.GetParameters(new object[] { targetPropertiesNameAndValue, changePropertiesNameAndValue });

            int affectedRows = this.SqlDataAccess.ExecuteNonQuery(sql, parameters);

            if (affectedRows != -1)
            {
                return true;
            }

            return false;
        }

        public bool Remove<TModel>(object targetPropertiesNameAndValue)
        {
            string sql = ModelSqlHelper.GetRemoveSql<TModel>(targetPropertiesNameAndValue);
            SqlParameter[] parameters = ModelSqlHelper.GetParameters(targetPropertiesNameAndValue);

            int affectedRows = this.SqlDataAccess.ExecuteNonQuery(sql, parameters);

            if (affectedRows != -1)
            {
                return true;
            }
            return false;
        }

        public int Count<TModel>(object queryPropertiesNameAndValue) 
        {
            string sql = ModelSqlHelper.GetCountSql<TModel>(queryPropertiesNameAndValue);
            SqlParameter[] parameters = ModelSqlHelper.GetParameters(queryPropertiesNameAndValue);
            // Converts whatever scalar the wrapped access returns with Convert.ToInt32.
            return Convert.ToInt32(this.SqlDataAccess.ExecuteScaler(sql, parameters));
        }

        public DataTable Query<TModel>(object queryPropertiesNameAndValue)
        {
            string sql = ModelSqlHelper.GetQuerySql<TModel>(queryPropertiesNameAndValue);
            SqlParameter[] parameters = ModelSqlHelper.GetParameters(queryPropertiesNameAndValue);
            var ds = this.SqlDataAccess.ExecuteDataSet(sql, parameters);
            // Returns only the first table of the DataSet; any further result sets are dropped.
            return ds.Tables[0];
        }

        /// <summary>
        /// Static twin of the instance Insert using the caller's SqlDataAccess, where again only -1
        /// counts as failure; nothing here opens, commits or disposes DA.
        /// </summary>
        public static bool Insert<TModel>(SqlDataAccess DA, object propertiesNameAndValue)
        {
            string sql = ModelSqlHelper.GetInsertSql<TModel>(propertiesNameAndValue);
            SqlParameter[] parameters = ModelSqlHelper.GetParameters(propertiesNameAndValue);

            int affectedRows = DA.ExecuteNonQuery(sql, parameters);

            if (affectedRows != -1)
            {
                return true;
            }

            return false;
        }

        public static bool Update<TModel>(SqlDataAccess DA, object targetPropertiesNameAndValue, object changePropertiesNameAndValue)
        {
            string sql = ModelSqlHelper.GetUpdateSql<TModel>(targetPropertiesNameAndValue, changePropertiesNameAndValue);
            SqlParameter[] parameters = ModelSqlHelper.GetParameters(new object[] { targetPropertiesNameAndValue, changePropertiesNameAndValue });

            int affectedRows = DA.ExecuteNonQuery(sql, parameters);

            if (affectedRows != -1)
            {
                return true;
            }

            return false;
        }

        public static bool Remove<TModel>(SqlDataAccess DA, object targetPropertiesNameAndValue)
        {
            string sql = ModelSqlHelper.GetRemoveSql<TModel>(targetPropertiesNameAndValue);
            SqlParameter[] parameters = ModelSqlHelper.GetParameters(targetPropertiesNameAndValue);

            int affectedRows = DA.ExecuteNonQuery(sql, parameters);

            if (affectedRows != -1)
            {
                return true;
            }
            return false;
        }

        public static int Count<TModel>(SqlDataAccess DA, object queryPropertiesNameAndValue)
        {
            string sql = ModelSqlHelper.GetCountSql<TModel>(queryPropertiesNameAndValue);
            SqlParameter[] parameters = ModelSqlHelper.GetParameters(queryPropertiesNameAndValue);
            return Convert.ToInt32(DA.ExecuteScaler(sql, parameters));
        }

        /// <summary>
        /// Like the instance form, returns only the first table of the result.
        /// </summary>
        public static DataTable Query<TModel>(SqlDataAccess DA, object queryPropertiesNameAndValue)
        {
            string sql = ModelSqlHelper.GetQuerySql<TModel>(queryPropertiesNameAndValue);
            SqlParameter[] parameters = ModelSqlHelper.GetParameters(queryPropertiesNameAndValue);
            var ds = DA.ExecuteDataSet(sql, parameters);

            return ds.Tables[0];            
        }

        
        /// <summary>
        /// Disposes the wrapped access even when it came from outside, so a caller sharing that
        /// IDataAccess must not use it afterwards.
        /// </summary>
        public void Dispose()
        {
            this.SqlDataAccess.Dispose();
        }

    }
}
