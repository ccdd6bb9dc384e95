/*
 * Satisfaction survey shapes: questions and answers linked by question id. id_work_order is
 * nullable, so answers can be saved without a work order.
 */
namespace Kernel.Domain.DTO.Configuration.SatisfactionQuestion;

public class ListNewQuestionModel
{
    public string question { get; set; }
}

public class ListPaintQuestion : ListNewQuestionModel
{
    public int id_satisfaction_question { get; set; }
}

public class SaveAnswersSurvey
{
    public int? id_work_order { get; set; }
    public List<SurveyAnswer> answers { get; set; }
}

public class SurveyAnswer
{
    public int id_satisfaction_question { get; set; }
    public string answer { get; set; }
}
