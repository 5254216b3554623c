// Stand-in for the ERP host's HTML helper extensions: each emits plain HTML (knockout bindings as data-bind).
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Web;
using System.Web.Mvc;
using Newtonsoft.Json;

namespace Sage.CA.SBS.ERP.Sage300.Common.Web.HtmlHelperExtension
{
    public static class HtmlHelperExtension
    {
        public static MvcHtmlString SageRaw(this HtmlHelper html, string text) => MvcHtmlString.Create(text);

        public static MvcHtmlString SageLabel(this HtmlHelper html, string id, string text) => Tag("label", null, new { id }, text);

        public static MvcHtmlString SageHeader1Label(this HtmlHelper html, string id, string text) => Tag("h1", null, new { id }, text);

        public static MvcHtmlString KoSageButton(this HtmlHelper html, string id, object koAttributes, object htmlAttributes)
        {
            var attributes = HtmlHelper.AnonymousObjectToHtmlAttributes(htmlAttributes);
            attributes["type"] = "button";
            if (!attributes.ContainsKey("id")) attributes["id"] = id;
            return Tag("button", koAttributes, attributes, attributes.TryGetValue("text", out var text) ? text.ToString() : string.Empty);
        }

        public static MvcHtmlString KoSageTextBoxFor<TModel, TValue>(this HtmlHelper<TModel> html, Expression<Func<TModel, TValue>> expression, object koAttributes, object htmlAttributes)
            => Input(html, expression, "text", koAttributes, htmlAttributes, (a, value) => a["value"] = value is DateTime date ? date.ToString("yyyy-MM-dd") : Convert.ToString(value));

        public static MvcHtmlString KoSageCheckBoxFor<TModel, TValue>(this HtmlHelper<TModel> html, Expression<Func<TModel, TValue>> expression, object koAttributes, object htmlAttributes)
            => Input(html, expression, "checkbox", koAttributes, htmlAttributes, (a, value) => { if (true.Equals(value)) a["checked"] = "checked"; });

        public static MvcHtmlString KoSageRadioButtonFor<TModel, TValue>(this HtmlHelper<TModel> html, Expression<Func<TModel, TValue>> expression, string value, object koAttributes, object htmlAttributes)
            => Input(html, expression, "radio", koAttributes, htmlAttributes, (a, current) =>
               {
                   a["value"] = value;
                   if (Convert.ToInt32(current).ToString() == value) a["checked"] = "checked";
               });

        public static MvcHtmlString KoSageLabelFor<TModel, TValue>(this HtmlHelper<TModel> html, Expression<Func<TModel, TValue>> expression, string text, object koAttributes, object htmlAttributes)
        {
            var attributes = HtmlHelper.AnonymousObjectToHtmlAttributes(htmlAttributes);
            attributes["for"] = html.ViewData.TemplateInfo.GetFullHtmlFieldId(ExpressionHelper.GetExpressionText(expression));
            return Tag("label", koAttributes, attributes, text);
        }

        /// <summary>A script statement that sets the named variable to the model as JSON.</summary>
        public static MvcHtmlString ConvertToJsVariableUsingNewtonSoft(this HtmlHelper html, string name, object model)
            => MvcHtmlString.Create("var " + name + " = " + JsonConvert.SerializeObject(model) + ";");

        private static MvcHtmlString Input<TModel, TValue>(HtmlHelper<TModel> html, Expression<Func<TModel, TValue>> expression, string type, object koAttributes, object htmlAttributes, Action<System.Collections.Generic.IDictionary<string, object>, object> setValue)
        {
            var name = ExpressionHelper.GetExpressionText(expression);
            var attributes = HtmlHelper.AnonymousObjectToHtmlAttributes(htmlAttributes);
            attributes["type"] = type;
            attributes["name"] = name;
            if (!attributes.ContainsKey("id")) attributes["id"] = html.ViewData.TemplateInfo.GetFullHtmlFieldId(name);
            setValue(attributes, ModelMetadata.FromLambdaExpression(expression, html.ViewData).Model);
            return Tag("input", koAttributes, attributes, null);
        }

        private static MvcHtmlString Tag(string name, object koAttributes, object htmlAttributes, string text)
        {
            var tag = new TagBuilder(name);
            tag.MergeAttributes(htmlAttributes as System.Collections.Generic.IDictionary<string, object> ?? HtmlHelper.AnonymousObjectToHtmlAttributes(htmlAttributes));
            tag.Attributes.Remove("text");
            if (tag.Attributes.TryGetValue("cssclass", out var css) && tag.Attributes.Remove("cssclass")) tag.AddCssClass(css);
            var bindings = HtmlHelper.AnonymousObjectToHtmlAttributes(koAttributes);
            if (bindings.Count > 0) tag.Attributes["data-bind"] = string.Join(", ", bindings.Select(b => b.Key + ": " + b.Value));
            if (text == null) return MvcHtmlString.Create(tag.ToString(TagRenderMode.SelfClosing));
            tag.SetInnerText(text);
            return MvcHtmlString.Create(tag.ToString());
        }
    }
}
