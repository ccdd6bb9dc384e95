/*
 * Contract for entities that record their last change in updated_at.
 */
using System;

namespace PrinterAPI.Entities
{
    public interface IUpdate
    {
        DateTime updated_at { get; set; }
    }
}
