namespace dependency
{
    /// <summary>
    /// it's for be base class target for DI
    /// </summary>
    public class DependencyTarget
    {
        /// <summary>
        /// resolve dependency fields for global default DI container defined at DependencyInjectionExt
        /// </summary>
        public DependencyTarget()
        {
            // Runs after derived field initializers but before the derived constructor body.
            DependencyInjectionExt.ResolveDependencies(this);
        }
    }
}
