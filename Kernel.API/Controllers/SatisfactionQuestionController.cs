/*
 * Handles satisfaction survey endpoints under api/SatisfactionQuestion: creating questions in
 * bulk, returning the questions to render, and saving a respondent's answers. Each action that
 * takes a body validates it first, then delegates to ISatisfactionQuestionService and returns an
 * empty 200 on success.
 */
using Kernel.Domain.DTO.Configuration.SatisfactionQuestion;
using Kernel.Domain.Interfaces;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Kernel.API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class SatisfactionQuestionController : ControllerBase
    {
        private readonly ISatisfactionQuestionService _satisfactionQuestion;

        public SatisfactionQuestionController(ISatisfactionQuestionService satisfactionQuestion)
        {
            _satisfactionQuestion = satisfactionQuestion;
        }

        /// <summary>
        /// The whole list of new questions goes to the service in one call, so a validation failure
        /// on any item rejects the request with 400 before anything is created.
        /// </summary>
        [HttpPost("[action]")]
        public async Task<IActionResult> CreateQuestion([FromBody] List<ListNewQuestionModel> model)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            await _satisfactionQuestion.Create(model);

            return Ok();
        }

        [HttpGet("[action]")]
        public async Task<ActionResult<List<ListPaintQuestion>>> ListPaintQuestion()
        {
            return await _satisfactionQuestion.PaintQuiz();
        }

        [HttpPost("[action]")]
        public async Task<IActionResult> SaveAnswerSurvey([FromBody] SaveAnswersSurvey model)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            await _satisfactionQuestion.AnswerSurvey(model);

            return Ok();
        }

    }
}
