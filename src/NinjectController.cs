/*
 * Owns the Ninject kernel. ResetModule builds a fresh StandardKernel from the module stored at
 * construction. SetModule builds one from another module without replacing the stored one, so a
 * later ResetModule returns to the original.
 */
using System;

using Ninject;
using Ninject.Infrastructure.Disposal;
using Ninject.Modules;

namespace Plugin
{
  public class NinjectController : IDisposable
  {
    public IKernel Kernel { get; private set; }
    private readonly NinjectModule Module;

    public NinjectController(NinjectModule module)
    {
      Module = module;
      ResetModule();
    }

    public void ResetModule()
    {
      Kernel = new StandardKernel(Module);
    }

    public void SetModule(NinjectModule ninjectModule)
    {
      Kernel = new StandardKernel(ninjectModule);
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
      // Only the managed path disposes the module; the finalizer passes false and disposes
      // nothing.
      if (disposing)
      {
        (Module as DisposableObject)?.Dispose();
      }
    }

    ~NinjectController()
    {
      Dispose(false);
    }
  }
}
