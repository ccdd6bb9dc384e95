/*
 * Contract for entities that record their creation time in created_at.
 */
using System;

namespace PrinterAPI.Entities
{
    public interface ICreate
    {
        DateTime created_at { get; set; }
    }
}
