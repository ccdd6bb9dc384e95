using ETL.AlvoVo.DTO.ETLMachine;
using ETL.AlvoVo.Interfaces;
using System.Data;
using MySql.Data.MySqlClient;

namespace ETL.AlvoVo.Services
{
    /// <summary>
    /// Opens MySQL connections and reads the source machine rows.
    /// </summary>
    public class ConnectionMysqlService : IConnectionMysqlService
    {
        /// <summary>
        /// Returns null when the connection cannot be opened; callers must check for null.
        /// </summary>
        public MySqlConnection? OpenConnection(string stringConnection)
        {
            MySqlConnection? _connection = new MySqlConnection();
            _connection.ConnectionString = stringConnection;

            try
            {
                _connection.Open();
            }
            catch (Exception e)
            {
                _connection = null;
            }

            return _connection;
        }

        /// <summary>
        /// Reads columns by position from the query result, so the source table's column order must
        /// stay fixed.
        /// </summary>
        public List<ETLMachineModel> getDataMachine(MySqlConnection _connection, string _query)
        {
            List<ETLMachineModel> _lMachine = new List<ETLMachineModel>();

            // A null connection yields an empty list.
            if (_connection is var conn && conn != null)
            {
                MySqlCommand _comand = new MySqlCommand();
                _comand.Connection = conn;
                _comand.CommandText = _query;
                // Disposing the reader closes the connection, whether rows came back or reading threw.
                using MySqlDataReader _oData = _comand.ExecuteReader(CommandBehavior.CloseConnection);
                if (_oData.HasRows)
                {
                    while (_oData.Read())
                    {               
                        _lMachine.Add(new ETLMachineModel()
                        {                           
                            brand = _oData.GetString(1).ToUpper(),
                            model = _oData.GetString(2).ToUpper(),
                            section = _oData.GetString(3).ToUpper(),
                            serial_number = _oData.GetString(7).ToUpper(),
                            branch = _oData.GetString(10).ToUpper()
                        });
                    }
                    conn.Close();
                }
            }

            return _lMachine;
        }
    }
}
