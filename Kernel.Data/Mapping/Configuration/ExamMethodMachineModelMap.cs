/*
 * Maps ExamMethodMachineModel to the tr_exam_method_machine_models table and declares
 * id_exam_method_machine_model as its own single-column primary key.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Kernel.Entities.Configuration;

namespace Kernel.Data.Mapping.Configuration
{
    public class ExamMethodMachineModelMap : IEntityTypeConfiguration<ExamMethodMachineModel>
    {
        public void Configure(EntityTypeBuilder<ExamMethodMachineModel> builder)
        {
            builder.ToTable("tr_exam_method_machine_models").HasKey(x => x.id_exam_method_machine_model);
        }
    }
}
