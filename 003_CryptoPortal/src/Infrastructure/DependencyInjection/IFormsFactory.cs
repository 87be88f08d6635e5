/*
 * Contract for creating forms derived from XtraForm by type, given extra arguments.
 */
using DevExpress.XtraEditors;

namespace CryptoPortal.Infrastructure.DependencyInjection;

public interface IFormsFactory
{
    TForm Create<TForm>(params object[] arguments) where TForm : XtraForm;
}
