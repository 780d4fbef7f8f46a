/*
 * Adds the project info fields: company, title, version, author, description, categories and
 * default namespace, dongle licensing settings, and a free-form values dictionary. Because it
 * extends the marker, is_project_info is also available.
 */
using System;

using System.Collections.Generic;


using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    [ReleasedInterface()]
    [Extends("The project info object instances", "3.5.2.0", new Type[] { typeof(IScriptObject) })]
    public interface IScriptProjectInfoObject : IScriptProjectInfoMarker
    {
        // generate_accessors has no setter; change_accessor_generation is the way to change it.
        Boolean generate_accessors { get; }

        void change_accessor_generation(Boolean generate_accessors);

        String company { get; set; }

        String title { get; set; }

        // version is typed Object; the TypeHint, written in Python typing notation, accepts a
        // Version, a string, or an integer tuple or sequence.
        [TypeHint("Union(Version, str, tuple[int], Sequence[int])", TypingImports = "Sequence, Union")]
        Object version { get; set; }

        Boolean released { get; set; }

        IList<ILibCategory> categories { get; }

        String default_namespace { get; set; }

        String author { get; set; }

        String description { get; set; }

        Boolean dongle_licencing_active { get; set; }

        // Both licensing codes are Nullable, so each can hold no value at all.
        Nullable<Int32> dongle_licensing_firm_code { get; set; }

        Nullable<Int32> dongle_licensing_product_code { get; set; }

        String dongle_licensing_activation_url { get; set; }

        String dongle_licensing_activation_mail { get; set; }

        // The dictionary values are typed Object; the TypeHint lists the value kinds it accepts.
        [TypeHint("dict[string, Union(str, DateTime, int, bool, Version, None, Sequence[int], tuple[int])]", TypingImports = "Union, Sequence")]
        IDictionary<String, Object> values { get; }
    }
}
