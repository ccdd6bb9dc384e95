/*
 * Forwards work order processing calls to the process exam service: listing nims with their
 * profiles and exams, removing validations, and authorizing orders. Every action except
 * ListNimsFromRangeNim first checks ModelState and answers 400 with the errors. The actions that
 * change data also read the caller's user id from the request's User principal and pass it to the
 * service. Reads return 200 with the service's list. Writes return an empty 200 once the service
 * call completes.
 */
using Kernel.Domain.DTO.Configuration.ProcessExam;
using Kernel.Domain.Interfaces;
using Microsoft.AspNetCore.Mvc;

namespace Kernel.API.Controllers;

[Route("api/[controller]")]
[ApiController]
public class ProcessExamController : ControllerBase
{
    private readonly IProcessExamService _processExamService;

    public ProcessExamController(IProcessExamService processExamService)
    {
        _processExamService = processExamService;
    }

    [HttpPost("[action]")]
    public async Task<ActionResult<List<ResultWorkOrders>>> ListNims([FromBody] GetListNim model)
    {
        // On failure the body is the ModelState dictionary, so the client sees errors keyed by
        // field name.
        if (!ModelState.IsValid)
        {
            return BadRequest(ModelState);
        }

        var result = await _processExamService.ListNims(model);

        return Ok(result);
    }

    [HttpGet("[action]/{id_work_order}")]
    public async Task<ActionResult<List<ListProfilesAndExams>>> ListProfileAndExams([FromRoute] int id_work_order)
    {
        // The only input is an int route value, so this branch fires when that value fails to
        // bind, such as a non-numeric id_work_order.
        if (!ModelState.IsValid)
        {
            return BadRequest(ModelState);
        }

        var result = await _processExamService.ListProfileAndExams(id_work_order);

        return Ok(result);
    }

    [HttpPost("[action]/{id_work_order}")]
    public async Task<IActionResult> RemoveValidation([FromBody] List<ListRemoveValidation> model, [FromRoute] int id_work_order)
    {
        if (!ModelState.IsValid)
        {
            return BadRequest(ModelState);
        }
        // Read only after validation passes, so an invalid request is rejected without touching
        // the user's claims.
        int userId = Domain.Utilities.ITokenUtility.ObtenerUsuario(User);

        // The body list, the route order id and the user id all go to the service in a single
        // call.
        await _processExamService.RemoveValidation(model, id_work_order, userId);

        return Ok();
    }

    [HttpGet("[action]/{id_work_order_exam}")]
    public async Task<IActionResult> RemoveValidationFromExamOrProfile([FromRoute] int id_work_order_exam)
    {
        if (!ModelState.IsValid)
        {
            return BadRequest(ModelState);
        }
        int userId = Domain.Utilities.ITokenUtility.ObtenerUsuario(User);

        await _processExamService.RemoveValidationFromExamOrProfile(id_work_order_exam, userId);

        return Ok();
    }

    [HttpPost("[action]")]
    public async Task<IActionResult> Authorized([FromBody] List<int> work_orders)
    {
        if (!ModelState.IsValid)
        {
            return BadRequest(ModelState);
        }
        int userId = Domain.Utilities.ITokenUtility.ObtenerUsuario(User);

        // work_orders holds order ids. An empty list is still passed on to the service.
        await _processExamService.Authorized(work_orders, userId);

        return Ok();
    }

    [HttpPost("[action]")]
    public async Task<ActionResult<List<ResultWorkOrders>>> ListNimsFromRangeNim([FromBody] DataFromRangeNim2 model)
    {
        // No ModelState check here, and the list comes back through the implicit ActionResult
        // conversion rather than Ok().
        var result = await _processExamService.ListNimsFromRangeNim(model);

        return result;
    }
}
