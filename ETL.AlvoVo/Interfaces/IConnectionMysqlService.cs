/*
 * Contract for opening a MySQL connection and turning a query's rows into machine models.
 */
using ETL.AlvoVo.DTO.ETLMachine;
using MySql.Data.MySqlClient;

namespace ETL.AlvoVo.Interfaces
{
    public interface IConnectionMysqlService
    {
        MySqlConnection? OpenConnection(string stringConnection);
        List<ETLMachineModel> getDataMachine(MySqlConnection connection, string query);
    }
}
