/*
 * Copies machine records from a MySQL source into the kernel database, creating any missing
 * branch, section or machine model along the way. UpdateMachines opens the connection and reads
 * every row whose nombre is not empty. For each row it resolves or inserts the branch, the section
 * and the model, then inserts the machine unless an identical one already exists. Each insert is
 * saved at once, so later rows find records that earlier rows created. A failed insert is counted
 * in estado and cleared from the change tracker rather than stopping the run, and the count is
 * printed at the end.
 */
using ETL.AlvoVo.DTO.ETLMachine;
using ETL.AlvoVo.Services;
using Kernel.Data;
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;

namespace ETL.AlvoVo.UseCase
{
    public class MachineUseCase
    {
        private readonly DbContextKernel _context;
        /// <summary>
        /// Read once, when the type is first used, from its own load of appsettings.json; a missing
        /// Maintenance entry gives null.
        /// </summary>
        private static string DbConnection = new ConfigurationBuilder().AddJsonFile("appsettings.json").Build().GetConnectionString("Maintenance");
        private ConnectionMysqlService _connectionMysqlService;
        public MachineUseCase(DbContextKernel context)
        {
            _context = context;
            _connectionMysqlService = new ConnectionMysqlService();
        }

        public async Task UpdateMachines()
        {
            var query = "SELECT * FROM EquiposMantenimiento WHERE nombre != ''";
            // getDataMachine closes this connection once it has read the rows, so it is used for
            // exactly one query.
            if (_connectionMysqlService.OpenConnection(DbConnection) is var connectionMYSQL && connectionMYSQL != null)
            {
                if (_connectionMysqlService.getDataMachine(connectionMYSQL, query) is var machineData && machineData.Count >= 1)
                {
                    // Counts failed inserts, not failed rows: one row can add up to three, because
                    // its machine insert is only tried when the branch, section and model all
                    // resolved.
                    int estado = 0;
                    foreach (ETLMachineModel item in machineData)
                    {
                        // A zero id means not resolved, and any zero among the three skips the
                        // machine insert for this row.
                        int IdBranch = 0;
                        int IdSection = 0;
                        int IdMachineModel = 0;
                        string SectionBr = "";
                        string validSerialNumber;

                        ///BRANCH
                        var validBranch = await _context.Branch.Where(b => b.name.ToLower().Contains(item.branch.ToLower())).FirstOrDefaultAsync();
                        ///SECCTION
                        var validSection = await _context.Sections.Where(s => s.name.ToUpper() == item.section.ToUpper()).FirstOrDefaultAsync();
                        ///MACHINE MODEL
                        var validModelMachine = await _context.MachineModel.Where(mm => mm.brand.ToUpper() == item.brand.ToUpper() && mm.model.ToUpper() == item.model.ToUpper()).FirstOrDefaultAsync();

                        // The branch lookup above matches by case-insensitive substring, so a row
                        // branch of NORTE reuses an existing SUCURSAL NORTE, and an empty name
                        // matches whatever branch comes first; sections and models need an exact
                        // case-insensitive match.
                        if (validBranch == null)
                        {
                            try
                            {
                                // With no match and an empty name, nothing is inserted, IdBranch
                                // stays 0 and the row adds no machine.
                                if (item.branch != "")
                                {
                                    // New branches get id_state 21, id_municipality 1569, blank
                                    // contact fields and a code from GetCodeBranch, whose own
                                    // failures fall into the catch below.
                                    var newBranch = new Branch
                                    {
                                        id_state = 21,
                                        id_municipality = 1569,
                                        name = item.branch.ToUpper(),
                                        code = GetCodeBranch(),
                                        number_phone = "",
                                        email = "",
                                        address = "",
                                        colony = "",
                                        cp = 0,
                                        url = null,
                                        logo = null,
                                        name_responsible = "",
                                        certificate = "",
                                        image_firm = "",
                                        toma = false,
                                        background_image = ""
                                    };
                                    _context.Branch.Add(newBranch);
                                    await _context.SaveChangesAsync();
                                    // id_branch is read only after the save, once the database has
                                    // assigned it.
                                    IdBranch = newBranch.id_branch;
                                }
                            }
                            catch (Exception e)
                            {
                                // A failed insert is counted and dropped from the context, so later
                                // saves do not retry it; IdBranch stays 0, so this row adds no machine.
                                _context.ChangeTracker.Clear();
                                estado++;
                            }
                        }
                        else
                        {
                            // An existing branch is reused by its id, with no fields updated.
                            IdBranch = validBranch.id_branch;
                        }

                        if (validSection == null)
                        {
                            try
                            {
                                if (item.section != "")
                                {
                                    // The abbreviation is the first three characters, or the whole
                                    // name if shorter: CORTE gives COR and TI gives TI.
                                    SectionBr = item.section.Substring(0, Math.Min(3, item.section.Length)).ToUpper();

                                    var newSection = new Kernel.Entities.Configuration.Section
                                    {
                                        name = item.section.ToUpper(),
                                        abbreviation = SectionBr
                                    };
                                    _context.Sections.Add(newSection);
                                    await _context.SaveChangesAsync();

                                    IdSection = newSection.id_section;
                                }
                            }
                            catch (Exception e)
                            {
                                e.ToString();
                                // As with branches, the failed section is dropped from tracking
                                // and IdSection stays 0, so the row adds no machine.
                                _context.ChangeTracker.Clear();
                                estado++;
                            }
                        }
                        else
                        {
                            IdSection = validSection.id_section;
                        }

                        if (validModelMachine == null)
                        {
                            try
                            {
                                // A new model needs both brand and model text; if either is empty,
                                // nothing is inserted and IdMachineModel stays 0.
                                if (item.model != "" && item.brand != "")
                                {
                                    var newMachineModel = new MachineModel
                                    {
                                        brand = item.brand.ToUpper(),
                                        model = item.model.ToUpper()
                                    };
                                    _context.MachineModel.Add(newMachineModel);
                                    await _context.SaveChangesAsync();

                                    IdMachineModel = newMachineModel.id_machine_model;
                                }
                            }
                            catch (Exception e)
                            {
                                // The failed model is dropped from tracking, so the next
                                // SaveChangesAsync does not try it again.
                                _context.ChangeTracker.Clear();
                                estado++;
                            }
                        }
                        else
                        {
                            IdMachineModel = validModelMachine.id_machine_model;
                        }

                        if (IdBranch != 0 && IdSection != 0 && IdMachineModel != 0)
                        {
                            // An empty serial is stored as N/A, so blank serials with the same
                            // branch, section and model count as a single machine.
                            validSerialNumber = item.serial_number == "" ? "N/A" : item.serial_number;
                            
                            // The duplicate check covers all four values, with the serial compared
                            // case-insensitively; when a match exists the row adds nothing and
                            // counts no error.
                            if(await _context.Machine.Where(m => m.id_branch == IdBranch && m.id_machine_model == IdMachineModel && m.id_section == IdSection && m.serial_number.ToUpper() == validSerialNumber.ToUpper()).FirstOrDefaultAsync() == null)
                            {
                                try
                                {
                                    var machine = new Machine
                                    {
                                        id_machine_model = IdMachineModel,
                                        id_branch = IdBranch,
                                        id_section = IdSection,
                                        serial_number = validSerialNumber
                                    };
                                    _context.Machine.Add(machine);
                                    await _context.SaveChangesAsync();
                                }
                                catch (Exception e)
                                {
                                    // Clearing also detaches this row's branch, section and model,
                                    // but those are already saved, so only the machine is lost.
                                    _context.ChangeTracker.Clear();
                                    estado++;
                                }
                            }
                        }
                    }

                    // The final count covers failed inserts only; rows skipped for empty fields or
                    // duplicates are not counted.
                    Console.WriteLine("DATOS AGREGADOS CON UN TOTAL DE ERRORES: " + estado);
                }
                else
                {
                    // Printed when the read brings back no rows.
                    Console.WriteLine("Error en la conexión con el servidor HTDS");
                }
            }
            else
            {
                // OpenConnection returned null, so nothing was read or written.
                Console.WriteLine("NO FUE POSIBLE CONECTARSE CON HTDS");
            }
        }

        private string GetCodeBranch()
        {
            int position = 0;

            // Codes are ordered as strings, and rows hidden by query filters are included, so the
            // highest code over all branches wins.
            var lastBranch = _context.Branch.IgnoreQueryFilters().OrderByDescending(b => b.code).Take(1).FirstOrDefault();
            if(lastBranch == null)
            {
                // With no branches at all the code starts at 101, which becomes 0101 below.
                position = 101;
            }
            else
            {
                // A non-numeric highest code makes int.Parse throw; the caller's catch then counts
                // it as a failed branch insert.
                position = int.Parse(lastBranch.code);
                position++;
            }

            // A leading zero is added, so a highest code of 0101 gives position 102 and the new
            // code 0102.
            var newCode = "0" + position.ToString();

            return newCode;
        }
    }
}
