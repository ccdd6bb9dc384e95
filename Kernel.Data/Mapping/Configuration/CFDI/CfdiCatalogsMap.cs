/*
 * Maps each CFDI catalog and settings entity to its database table and primary key for Entity
 * Framework Core. Every class implements IEntityTypeConfiguration for a single entity type, and
 * its Configure method runs when that configuration is applied to a ModelBuilder. Each Configure
 * sets only a table name and a key. The classes share no state, so they can be applied in any
 * order. Columns, relationships and other properties get no configuration here.
 */
using Kernel.Entities.Configuration.CfdiCatalogs;
using Microsoft.EntityFrameworkCore;

namespace Kernel.Data.Mapping.Configuration.CFDI
{
    public class CfdiCancellationMap : IEntityTypeConfiguration<Kernel.Entities.Configuration.CfdiCatalogs.CfdiCancellations>
    {
        /// <summary>
        /// HasKey is needed for this key to be found: EF Core's key convention only recognizes a
        /// property named Id or the type name followed by Id, and id_cfdi_cancellation matches
        /// neither.
        /// </summary>
        public void Configure(Microsoft.EntityFrameworkCore.Metadata.Builders.EntityTypeBuilder<Kernel.Entities.Configuration.CfdiCatalogs.CfdiCancellations> builder)
        {
            // The string is the literal table name, so renaming the class or the entity leaves the
            // mapped table unchanged.
            builder.ToTable("cfdi_cat_cancellation")
                .HasKey(x => x.id_cfdi_cancellation);
        }
    }
    public class CfdiMonthMap : IEntityTypeConfiguration<Kernel.Entities.Configuration.CfdiCatalogs.CfdiMonths>
    {
        public void Configure(Microsoft.EntityFrameworkCore.Metadata.Builders.EntityTypeBuilder<Kernel.Entities.Configuration.CfdiCatalogs.CfdiMonths> builder)
        {
            builder.ToTable("cfdi_cat_months")
                .HasKey(x => x.id_month);
        }
    }
    public class CfdiPeriodicityMap : IEntityTypeConfiguration<Kernel.Entities.Configuration.CfdiCatalogs.CfdiPeriodicity>
    {
        public void Configure(Microsoft.EntityFrameworkCore.Metadata.Builders.EntityTypeBuilder<Kernel.Entities.Configuration.CfdiCatalogs.CfdiPeriodicity> builder)
        {
            builder.ToTable("cfdi_cat_periodicity")
                .HasKey(x => x.id_periodicity);
        }
    }
    /// <summary>
    /// The entity type here is resolved through the using directive, while most other maps spell
    /// out the full CfdiCatalogs name.
    /// </summary>
    public class CfdiProductsServicesMap : IEntityTypeConfiguration<CfdiProductsServices>
    {
        public void Configure (Microsoft.EntityFrameworkCore.Metadata.Builders.EntityTypeBuilder<CfdiProductsServices> builder)
        {
            // Table names mix the cfdi_cat_ and cfdi_tr_ prefixes. No naming convention is
            // applied, so each string must match the existing table exactly.
            builder.ToTable("cfdi_tr_product_services")
                .HasKey(x => x.id_product_service);
        }
    }

    public class CfdiUnitsMap : IEntityTypeConfiguration<CfdiUnits>
    {
        public void Configure(Microsoft.EntityFrameworkCore.Metadata.Builders.EntityTypeBuilder<CfdiUnits> builder)
        {
            builder.ToTable("cfdi_tr_units")
                .HasKey(x => x.id_unit);
        }
    }

    public class ClasesProductServicesMap: IEntityTypeConfiguration<ClasesProductServices>
    {
        public void Configure(Microsoft.EntityFrameworkCore.Metadata.Builders.EntityTypeBuilder<ClasesProductServices> builder)
        {
            builder.ToTable("cfdi_tr_clases_products_services")
                .HasKey(x => x.id_class_product_service);
        }
    }
    public class CoinsMap : IEntityTypeConfiguration<Coins>
    {
        public void Configure(Microsoft.EntityFrameworkCore.Metadata.Builders.EntityTypeBuilder<Coins> builder)
        {
            builder.ToTable("cfdi_cat_coins")
                .HasKey(x => x.id_coin);
        }
    }
    public class DivisionMap : IEntityTypeConfiguration<Kernel.Entities.Configuration.CfdiCatalogs.Division>
    {
        public void Configure(Microsoft.EntityFrameworkCore.Metadata.Builders.EntityTypeBuilder<Kernel.Entities.Configuration.CfdiCatalogs.Division> builder)
        {
            builder.ToTable("cfdi_cat_division")
                .HasKey(x => x.id_division);
        }
    }

    public class GroupMap : IEntityTypeConfiguration<Kernel.Entities.Configuration.CfdiCatalogs.Groups>
    {
        public void Configure(Microsoft.EntityFrameworkCore.Metadata.Builders.EntityTypeBuilder<Kernel.Entities.Configuration.CfdiCatalogs.Groups> builder)
        {
            builder.ToTable("cfdi_cat_groups")
                .HasKey(x => x.id_group);
        }
    }

    public class InvoiceSettingsMap : IEntityTypeConfiguration<Kernel.Entities.Configuration.CfdiCatalogs.InvoiceSettings>
    {
        public void Configure(Microsoft.EntityFrameworkCore.Metadata.Builders.EntityTypeBuilder<Kernel.Entities.Configuration.CfdiCatalogs.InvoiceSettings> builder)
        {
            // This table carries no cfdi_ prefix even though its map sits with the CFDI catalogs.
            builder.ToTable("tr_invoice_settings")
                .HasKey(x => x.id_invoice_settings);
        }
    }
    public class TaxRegimeUseCfdiMap : IEntityTypeConfiguration<TaxRegimeUseCfdi>
    {
        public void Configure(Microsoft.EntityFrameworkCore.Metadata.Builders.EntityTypeBuilder<TaxRegimeUseCfdi> builder)
        {
            // Composite key: a row is identified by the pair of id_use_cfdi and id_tax_regime. The
            // same use can appear with many regimes, but each pair only once: (use 1, regime 2)
            // and (use 1, regime 3) coexist, while a second (use 1, regime 2) is a duplicate key.
            // The anonymous type's property order sets the key order, so Find takes values as
            // id_use_cfdi, then id_tax_regime.
            builder.ToTable("tr_tax_regime_use_cfdi")
                .HasKey(tr => new { tr.id_use_cfdi, tr.id_tax_regime });
        }
    }
    public class TypeDocumentMap : IEntityTypeConfiguration<Kernel.Entities.Configuration.CfdiCatalogs.TypeDocument>
    {
        public void Configure(Microsoft.EntityFrameworkCore.Metadata.Builders.EntityTypeBuilder<Kernel.Entities.Configuration.CfdiCatalogs.TypeDocument> builder)
        {
            // This table also uses the bare cat_ prefix instead of cfdi_cat_.
            builder.ToTable("cat_type_document")
                .HasKey(x => x.id_type_document);
        }
    }
    public class TypeRelationshipMap : IEntityTypeConfiguration<Kernel.Entities.Configuration.CfdiCatalogs.TypeRelationship>
    {
        public void Configure(Microsoft.EntityFrameworkCore.Metadata.Builders.EntityTypeBuilder<Kernel.Entities.Configuration.CfdiCatalogs.TypeRelationship> builder)
        {
            builder.ToTable("cfdi_cat_type_relationship")
                .HasKey(x => x.id_type_releationship);
        }
    }
    public class TypeUnitsMap : IEntityTypeConfiguration<Kernel.Entities.Configuration.CfdiCatalogs.TypeUnits>
    {
        public void Configure(Microsoft.EntityFrameworkCore.Metadata.Builders.EntityTypeBuilder<Kernel.Entities.Configuration.CfdiCatalogs.TypeUnits> builder)
        {
            builder.ToTable("cfdi_cat_type_units")
                .HasKey(x => x.id_type_unit);
        }
    }
    
}
