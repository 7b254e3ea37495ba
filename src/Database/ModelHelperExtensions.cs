/*
 * Passes a model straight to ModelHelper.GetPropertiesDescription and returns its text, adding no
 * logic of its own.
 */
using H;
using System.Data.Sql;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Data.Common;
namespace H.Database
{
    public static class ModelHelperExtensions
    {
        public static string GetPropertiesDescription<TModel>(TModel model)
        {
            return ModelHelper.GetPropertiesDescription<TModel>(model);
        }
    }
}
