/*
 * Lets a script property name the method whose signature shapes its default script: the base looks
 * up a non-public instance method, and the event subclass uses the Invoke method of the event's
 * delegate type.
 */
namespace DevExpress.XtraReports.Native {
	using System;
	using System.Reflection;
	using DevExpress.XtraReports;

	[AttributeUsage(AttributeTargets.Property)]
	public class MethodScriptAttribute : Attribute {
		MethodInfo mi;
		string name;
		public string Name {
			get { return name; }
		}
		public MethodScriptAttribute(Type type, string name) {
			// Assigned before the lookup, because GetMethodInfo and its override both read the
			// name.
			this.name = name;
			mi = GetMethodInfo(type);
		}
		protected virtual MethodInfo GetMethodInfo(Type type) {
			return type.GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance);
		}
		public string GetDefaultValue(string prefix, ScriptLanguage language) {
			return ScriptGenerator.GenerateMethod(mi, prefix + name, language);
		}
	}
	public sealed class EventScriptAttribute : MethodScriptAttribute {
		public EventScriptAttribute(Type type, string eventName) : base(type, eventName) {}
		protected override MethodInfo GetMethodInfo(Type type) {
			EventInfo ei = type.GetEvent(Name);
			return ei.EventHandlerType.GetMethod("Invoke");
		}
	}
}
