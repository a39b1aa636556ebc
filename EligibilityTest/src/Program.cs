using System.Windows;

namespace EligibilityTest
{
    /// <summary>
    /// The AssemblyResolver and Main weren't really meant to go into the same class.
    /// They have different reasons to change.  The reasons that the comparer may change
    /// are different that the cohesion basis for the entry point and initialization.
    /// </summary>
    public class Program
    {
        [System.STAThreadAttribute()]
        public static void Main()
        {
            // The handler must be attached before App.Main runs, so that any type from an embedded
            // assembly can be resolved when it is first loaded.
            System.AppDomain.CurrentDomain.AssemblyResolve += OnResolveAssembly;

            App.Main();
        }

        private static System.Reflection.Assembly OnResolveAssembly(object sender, System.ResolveEventArgs args)
        {
            var executingAssembly = System.Reflection.Assembly.GetExecutingAssembly();
            var assemblyName = new System.Reflection.AssemblyName(args.Name);

            // The manifest resource name follows the pattern "EligibilityTest.Resources.Foo.dll".
            // A satellite assembly for culture fr-FR is looked up as
            // "fr-FR\EligibilityTest.Resources.Foo.dll".
            var path = "EligibilityTest.Resources." + assemblyName.Name + ".dll";
            if (assemblyName.CultureInfo != null && !assemblyName.CultureInfo.Equals(System.Globalization.CultureInfo.InvariantCulture))
            {
                path = string.Format(@"{0}\{1}", assemblyName.CultureInfo, path);
            }
            
            using (System.IO.Stream stream = executingAssembly.GetManifestResourceStream(path))
            {
                // Returning null lets the runtime continue its normal probing or raise its usual
                // load failure.
                if (stream == null) return null;
                var assemblyRawBytes = new byte[stream.Length];
                stream.Read(assemblyRawBytes, 0, assemblyRawBytes.Length);
                // The assembly is loaded from bytes, so it has no file location on disk.
                return System.Reflection.Assembly.Load(assemblyRawBytes);
            }
        }


    }
}
