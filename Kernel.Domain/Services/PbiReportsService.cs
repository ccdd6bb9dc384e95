/*
 * Declares a service for IPbiReportsService that has no members.
 */
using Kernel.Domain.Interfaces;

namespace Kernel.Domain.Services
{
    public class PbiReportsService : IPbiReportsService
    {
    }
}
