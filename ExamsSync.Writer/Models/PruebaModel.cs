/*
 * Groups one WorkOrderExam with its AppCodeAnalito pairs; the list stays null until assigned.
 */
using Kernel.Entities.Configuration;
using System.Collections.Generic;

namespace ExamsSync.Writer.Models
{
    public class PruebaModel
    {
        public WorkOrderExam workOrderExam { get; set; }
        public List<AppCodeAnalito> appCodeAnalitos { get; set; }
    }
}
