/*
 * Sample cancellation reasons: create, update, list, delete by id, and a massive upload from a
 * FormMassive form.
 */
using Kernel.Domain.DTO.Configuration.CancellationReazonSample;

namespace Kernel.Domain.Interfaces;

public interface ICancellationReazonSampleService
{
    Task Create(CreateViewModel model);
    Task<List<ListCancellationReazonSample>> List();
    Task Delete(int id_cancellation_reazon_sample);
    Task Update(UpdateCancellationReazonModel model);
    Task MassiveUploadCancellationReazon(FormMassive form);
}
