/*
 * Drives the console program through its numbered menu by writing scripted answers to its standard
 * input, then checks the result in the database the program wrote, either directly or through the
 * web API. Each test makes a new ConsoleProgram, so it gets its own working folder and its own
 * database file.
 */
using System.Diagnostics;
using System.Net.Http.Json;
using System.Text.Json;
using Kernel.Domain.Exceptions;
using Kernel.Domain.Services;
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;

namespace Kernel.Tests;

public class CliTests
{
    [Fact]
    public async Task Option_1_creates_an_admin_who_signs_in_to_the_api()
    {
        var cli = new ConsoleProgram();
        // Option 1 gets a username, a password, an email and a blank line before option 4. The
        // sign-in below uses "ana" although "Ana" was typed, so the test expects the name to match
        // either way.
        Assert.Contains("The User has been created successfully", cli.Run("Kernel.CLI", "1\nAna\nsecret12\nana@lab.mx\n\n4\n"));

        // Sets the API's KernelDataBase connection string to the program's database so the API
        // sees the user just created.
        using var api = new KernelApi(new() { ["ConnectionStrings:KernelDataBase"] = cli.Database });
        var login = await (await api.CreateClient().PostAsJsonAsync("api/Users/Login", new { username = "ana", password = "secret12" })).Content.ReadFromJsonAsync<JsonElement>();
        Assert.True(login.GetProperty("is_admin").GetBoolean());
    }

    [Fact]
    public async Task Option_2_changes_the_password_so_only_the_new_one_signs_in()
    {
        var cli = new ConsoleProgram();
        var output = cli.Run("Kernel.CLI", "1\nana\nsecret12\n\n\n2\nana\nabcdefg\nnewpass12\n\n4\n");
        // "abcdefg" has seven characters, so the length message must appear exactly once. One
        // occurrence splits the output into two parts. "newpass12" is then accepted.
        Assert.Equal(2, output.Split("must be have a least 8 Characters").Length);
        Assert.Contains("The Password has been changed successfully", output);

        // Checks both passwords against the program's database directly, without the API.
        var auth = new AuthenticationService(cli.Context());
        await auth.Authenticate("ana", "newpass12");
        await Assert.ThrowsAsync<KernelAuthenticationException>(() => auth.Authenticate("ana", "secret12"));
    }

    [Fact]
    public void Option_3_copies_the_tests_and_ranges_replacing_the_targets_old_ones()
    {
        var cli = new ConsoleProgram();
        using (var context = cli.Context())
        {
            // The first agreement is the source. The second holds an exam 10 test with a 0-99
            // range and an exam 30 test, and neither may remain after the copy.
            context.Agreements.AddRange(
                new Agreement { AgreementTests = [new() { id_exam = 10, AgreementTestRanges = [new() { min = 0, max = 10, percentage = 5 }] }, new() { id_profile = 20, AgreementTestRanges = [new() { min = 0, max = 5, percentage = 7 }, new() { min = 6, max = 9, percentage = 8 }] }] },
                new Agreement { AgreementTests = [new() { id_exam = 10, AgreementTestRanges = [new() { min = 0, max = 99, percentage = 1 }] }, new() { id_exam = 30 }] });
            context.SaveChanges();
        }
        // The program waits for a key at the end, which needs a terminal.
        var info = new ProcessStartInfo("script") { WorkingDirectory = cli.WorkingFolder, RedirectStandardInput = true, RedirectStandardOutput = true };
        // script runs the command under a pseudo-terminal and writes its recording to /dev/null.
        // -q makes it quiet, -f flushes output, -e keeps the child's exit code and -c gives the
        // command.
        foreach (var a in new[] { "-qfec", $"dotnet run --no-build --project {Path.Combine(ConsoleProgram.Root, "Kernel.CLI")}", "/dev/null" }) info.ArgumentList.Add(a);
        using var process = System.Diagnostics.Process.Start(info);
        // The answers pick option 3, agreement 1 as source and 2 as target, and confirm with
        // "yes". The ids rely on a fresh database numbering the agreements 1 and 2.
        process.StandardInput.Write("3\n1\n2\nyes\nx4\n");
        process.StandardInput.Close();
        Assert.Contains("Process Finished Successfully", process.StandardOutput.ReadToEnd());

        using var check = cli.Context();
        // Each test is rendered as "exam/profile:min-max=percentage", ordered by test id, with a
        // null id printing as empty. For example, the source's exam 10 test becomes "10/:0-10=5".
        var ranges = check.Agreements.Include(a => a.AgreementTests).ThenInclude(t => t.AgreementTestRanges).ToList()
            .Select(a => string.Join(" ", a.AgreementTests.OrderBy(t => t.id_agreement_test).Select(t => $"{t.id_exam}/{t.id_profile}:" + string.Join(",", t.AgreementTestRanges.Select(r => $"{r.min:0}-{r.max:0}={r.percentage:0}")))));
        // Both agreements must now read exactly like the source, so the target's earlier tests and
        // ranges were replaced, not merged.
        Assert.Equal(["10/:0-10=5 /20:0-5=7,6-9=8", "10/:0-10=5 /20:0-5=7,6-9=8"], ranges);
    }
}
