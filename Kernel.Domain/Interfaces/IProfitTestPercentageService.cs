/*
 * Test profit percentages. The two detail listings share one search model but return different row
 * types.
 */
using Kernel.Domain.DTO.Configuration.ProfitTestPercentage;

namespace Kernel.Domain.Interfaces;

public interface IProfitTestPercentageService
{
    Task<List<ProfitTestPercentageViewModel>> List();
    Task Create(CreateViewModel model);
    Task<List<ListDetailPercentageTest>> ListsDetailPercentageTest(ListDetailPercentageTestSearchViewModel model);
    Task<List<ListDetailPercentageAgreementsViewModel>> ListDetailPercentageAgreements(ListDetailPercentageTestSearchViewModel model);
}
