/*
 * Creates DevExpress forms by reflection on their only public constructor, because Single throws
 * if there are several. Leading parameters are resolved from the service provider and trailing
 * ones are filled from the caller's arguments in order.
 */
using System;
using System.Linq;
using DevExpress.XtraEditors;
using Microsoft.Extensions.DependencyInjection;

namespace CryptoPortal.Infrastructure.DependencyInjection;

public class FormsFactory : IFormsFactory
{
    private readonly IServiceProvider _serviceProvider;
        
    public FormsFactory(IServiceProvider serviceProvider)
    {
        _serviceProvider = serviceProvider ?? throw new ArgumentNullException(nameof(serviceProvider));
    }

    public TForm Create<TForm>(params object[] arguments) where TForm : XtraForm
    {
        //Constructor injection only
        var form = typeof(TForm).GetConstructors().Single();
        var parameters = form.GetParameters();

        // For a constructor (IA a, IB b, string title) called with one argument, 3 − 1 = 2, so IA
        // and IB are resolved and title gets the argument. Passing more arguments than parameters
        // makes the size negative, and the array creation throws.
        var services = new object[parameters.Length - arguments.Length];
        for (var i = 0; i < services.Length; i++)
        {
            services[i] = _serviceProvider.GetRequiredService(parameters[i].ParameterType);
        }

        return (TForm)form.Invoke(services.Concat(arguments).ToArray());
    }
}
