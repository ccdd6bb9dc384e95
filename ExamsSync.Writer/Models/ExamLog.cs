/*
 * Holds one exam log entry: exam and status ids are plain ints, while user, analyte, method and
 * analyte type ids may be null.
 */
using System;

namespace ExamsSync.Writer.Models
{
    public class ExamLog
    {
        public int id_estatus { get; set; }
        public Nullable<int> id_user { get; set; }
        /// <summary>
        /// Kept as text, so the setter fixes its format.
        /// </summary>
        public string created_at { get; set; }
        public Nullable<int> id_analyte { get; set; }
        public string capture { get; set; }
        public int id_exam { get; set; }
        public Nullable<int> id_exam_method { get; set; }
        public Nullable<int> id_type_analyte { get; set; }
    }
}
