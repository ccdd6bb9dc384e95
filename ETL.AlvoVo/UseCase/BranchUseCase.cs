/*
 * Keeps an optional kernel database context, but Run only writes a fixed line to the console and
 * never reads the context.
 */
using Kernel.Data;
using Kernel.Entities.Configuration;
using ETL.AlvoVo.Services;
using ETL.AlvoVo.DTO.ETLMachine;
using Microsoft.EntityFrameworkCore;
using MySql.Data.MySqlClient;

namespace ETL.AlvoVo.UseCase
{
    public class BranchUseCase
    {
        private readonly DbContextKernel? _context;

        public BranchUseCase(DbContextKernel? context)
        {
            _context = context;
        }

        public async Task Run()
        {
            Console.WriteLine("Mario");
        }
    }
}
