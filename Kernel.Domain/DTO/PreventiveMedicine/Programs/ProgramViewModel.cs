namespace Kernel.Domain.DTO.PreventiveMedicine.Programs;

// The departments and doctors controllers import this namespace; nothing reads this class yet.
public class ProgramViewModel { }
