/*
 * Static helpers that each create a fresh InstallationIniUtilizer, give it the shared static
 * tracer, and delegate to the matching instance method to build a localization or extra-files INI
 * section or to write sections to an INI file.
 */
using System.Collections;
using Caltavex.Utils.Trace;

namespace Caltavex {
    public class InstallationIniUtilizer : InstallProgressStep {
        #region Static Interface

        /// <summary>
        /// Assigns the default tracer before any static helper runs, so each new instance gets a
        /// tracer.
        /// </summary>
        static InstallationIniUtilizer() {
            StaticTracer = TracerFactory.GetTracer( typeof( InstallationIniUtilizer ) );
        }

        /// <summary>
        /// Only this class can read it, but any caller can replace the tracer used by later helper
        /// calls.
        /// </summary>
        public static Tracer StaticTracer { private get; set; }

        public static IniSection GenerateLocalizationSection() {
            InstallationIniUtilizer iniUtilizer = new InstallationIniUtilizer {
                Tracer = StaticTracer
            };

            return iniUtilizer.GenerateLocalizationSection_();
        }

        public static IniSection GenerateExtraFilesSection() {
            InstallationIniUtilizer iniUtilizer = new InstallationIniUtilizer {
                Tracer = StaticTracer
            };

            return iniUtilizer.GenerateExtraFilesSection_();
        }

        /// <summary>
        /// The untyped sections list is passed through unchanged.
        /// </summary>
        public static string WriteSectionsToIniFile( ArrayList sections ) {
            InstallationIniUtilizer iniUtilizer = new InstallationIniUtilizer {
                Tracer = StaticTracer
            };

            return iniUtilizer.WriteSectionsToIniFile_( sections );
        }
        #endregion 
    }
}
