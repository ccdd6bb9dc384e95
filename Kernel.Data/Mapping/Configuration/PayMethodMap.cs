/*
 * Maps PayMethod to the cat_pay_methods table for EF Core, with id_pay_method as the primary key
 * of each row.
 */
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Kernel.Data.Mapping.Configuration;

public class PayMethodMap : IEntityTypeConfiguration<PayMethod>
{
    public void Configure(EntityTypeBuilder<PayMethod> builder)
    {
        builder.ToTable("cat_pay_methods");
        builder.HasKey(p => p.id_pay_method);
    }
}
