/*
 * Opens MySQL connections and maps a query's rows into machine models. OpenConnection hands back
 * either an open connection or null, so callers test for null instead of catching. getDataMachine
 * reads with CommandBehavior.CloseConnection, so the connection it is given is left closed when it
 * returns.
 */
using ETL.AlvoVo.DTO.ETLMachine;
using ETL.AlvoVo.Interfaces;
using System.Data;
using MySql.Data.MySqlClient;

namespace ETL.AlvoVo.Services
{
    public class ConnectionMysqlService : IConnectionMysqlService
    {
        public MySqlConnection? OpenConnection(string stringConnection)
        {
            MySqlConnection? connection = new MySqlConnection();
            connection.ConnectionString = stringConnection;

            try
            {
                connection.Open();
            }
            catch (Exception e)
            {
                // Any exception thrown by Open is swallowed here, and the caller only sees null.
                connection = null;
            }

            return connection;
        }

        public List<ETLMachineModel> getDataMachine(MySqlConnection connection, string query)
        {
            List<ETLMachineModel> machines = new List<ETLMachineModel>();

            if (connection is var conn && conn != null)
            {
                MySqlCommand command = new MySqlCommand();
                command.Connection = conn;
                command.CommandText = query;
                // Disposing the reader closes the connection, whether rows came back or reading threw.
                using MySqlDataReader reader = command.ExecuteReader(CommandBehavior.CloseConnection);
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {               
                        // Columns are read by position: ordinals 1, 2, 3, 7 and 10 become brand,
                        // model, section, serial_number and branch, each uppercased, so the source
                        // table's column order matters.
                        machines.Add(new ETLMachineModel()
                        {                           
                            brand = reader.GetString(1).ToUpper(),
                            model = reader.GetString(2).ToUpper(),
                            section = reader.GetString(3).ToUpper(),
                            serial_number = reader.GetString(7).ToUpper(),
                            branch = reader.GetString(10).ToUpper()
                        });
                    }
                    conn.Close();
                }
            }

            // When the query returns no rows, the list comes back empty.
            return machines;
        }
    }
}
