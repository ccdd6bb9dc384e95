/*
 * Tests run the ETL.AlvoVo program through ConsoleProgram against a MySQL table of maintenance
 * equipment. They check the machines, branches, sections and models it writes into the kernel
 * database. Each test rebuilds the source table with the mysql client and waits for it to exit
 * before running the program.
 */
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;

namespace Kernel.Tests;

public class EtlTests
{
    [Fact]
    public void SyncUpdateMachineCopiesMissingMachines()
    {
        // The source table in the database that ETL.AlvoVo/appsettings.json names; columns 1, 2, 3, 7 and 10 are read.
        System.Diagnostics.Process.Start("mysql", ["-h127.0.0.1", "-uetl", "-petl", "-e", """
            CREATE DATABASE IF NOT EXISTS maintenance; USE maintenance; DROP TABLE IF EXISTS EquiposMantenimiento;
            CREATE TABLE EquiposMantenimiento (id INT, marca TEXT, modelo TEXT, area TEXT, nombre TEXT, c5 TEXT, c6 TEXT, serie TEXT, c8 TEXT, c9 TEXT, sucursal TEXT);
            INSERT INTO EquiposMantenimiento VALUES (1, 'Sysmex', 'xn', 'Hematologia', 'a', '', '', 's1', '', '', 'Norte'),
              (2, 'Roche', 'c311', 'Quimica', 'b', '', '', 's2', '', '', 'Matriz'), (3, 'Sysmex', 'XN', 'HEMATOLOGIA', 'c', '', '', '', '', '', 'matriz');
            """]).WaitForExit();
        // The kernel already holds branch MATRIZ (code 0101), section HEMATOLOGIA and model SYSMEX
        // XN. The sync must therefore match 'Matriz', 'matriz', 'Hematologia', 'HEMATOLOGIA' and
        // 'Sysmex xn' to these rows, ignoring case, instead of adding copies.
        var p = new ConsoleProgram();
        using (var db = p.Context())
        {
            db.Branch.Add(new Branch { name = "MATRIZ", code = "0101" });
            db.Sections.Add(new Section { name = "HEMATOLOGIA", abbreviation = "HEM" });
            db.MachineModel.Add(new MachineModel { brand = "SYSMEX", model = "XN" });
            db.SaveChanges();
        }
        Assert.Contains("No Arguments", p.Run("ETL.AlvoVo", ""));
        // The program runs twice with no errors and there are still exactly three machines
        // afterwards, so the second run adds nothing that was already copied.
        for (var i = 0; i < 2; i++)
            Assert.Contains("TOTAL DE ERRORES: 0", p.Run("ETL.AlvoVo", "", "sync", "updatemachine"));
        using var kernel = p.Context();
        // NORTE is new and takes the code after the existing 0101; QUIMICA is new and takes its
        // first three letters as its abbreviation.
        Assert.Equal("0102", kernel.Branch.Single(b => b.name == "NORTE").code);
        Assert.Equal("QUI", kernel.Sections.Single(s => s.name == "QUIMICA").abbreviation);
        // Two branches and two models: only NORTE and ROCHE C311 were added.
        Assert.Equal((2, 2), (kernel.Branch.Count(), kernel.MachineModel.Count()));
        // The third source row has an empty serie, and its machine is stored with N/A.
        Assert.Equal(["SYSMEX XN S1 NORTE", "ROCHE C311 S2 MATRIZ", "SYSMEX XN N/A MATRIZ"],
            kernel.Machine.Include(m => m.MachineModel).Include(m => m.Branch).OrderBy(m => m.id_machine).Select(m => $"{m.MachineModel.brand} {m.MachineModel.model} {m.serial_number} {m.Branch.name}"));
    }

    [Fact]
    public void ABranchRefusedOnSaveCostsOnlyItsOwnRow()
    {
        System.Diagnostics.Process.Start("mysql", ["-h127.0.0.1", "-uetl", "-petl", "maintenance", "-e", """
            DROP TABLE IF EXISTS EquiposMantenimiento; CREATE TABLE EquiposMantenimiento (id INT, marca TEXT, modelo TEXT, area TEXT, nombre TEXT, c5 TEXT, c6 TEXT, serie TEXT, c8 TEXT, c9 TEXT, sucursal TEXT);
            INSERT INTO EquiposMantenimiento VALUES (1, 'Sysmex', 'xn', 'Hematologia', 'a', '', '', 's1', '', '', 'Norte'), (2, 'Roche', 'c311', 'Quimica', 'b', '', '', 's2', '', '', 'Sur');
            """]).WaitForExit();
        var p = new ConsoleProgram();
        // A constraint of the database refuses the branch NORTE.
        using (var db = p.Context()) db.Database.ExecuteSqlRaw("CREATE TRIGGER refused BEFORE INSERT ON cat_branches WHEN NEW.name = 'NORTE' BEGIN SELECT RAISE(ABORT, 'refused'); END");
        // The Norte row costs one error, but the Sur row still goes through, so the Roche machine
        // is saved and the Sysmex one is not.
        Assert.Contains("TOTAL DE ERRORES: 1", p.Run("ETL.AlvoVo", "", "sync", "updatemachine"));
        Assert.Equal(["ROCHE C311 S2"], p.Context().Machine.Include(m => m.MachineModel).Select(m => $"{m.MachineModel.brand} {m.MachineModel.model} {m.serial_number}"));
    }
}
