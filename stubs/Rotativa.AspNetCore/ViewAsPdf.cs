// Replacement for Rotativa.AspNetCore, which no package registry here serves. It holds only the
// members that SMS_Vellaria calls: ViewAsPdf renders the action's view with its model through MVC's
// view engine and pipes the HTML through wkhtmltopdf, which writes the PDF.
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.ViewEngines;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using Microsoft.Extensions.DependencyInjection;

namespace Rotativa.AspNetCore
{
    public static class RotativaConfiguration
    {
        internal static string WkhtmltopdfPath { get; private set; } = "wkhtmltopdf";

        /// <summary>
        /// Takes the wkhtmltopdf in rootPath/relativePath where there is one, else the one on PATH.
        /// </summary>
        public static void Setup(string rootPath, string relativePath)
        {
            string path = Path.Combine(rootPath ?? string.Empty, relativePath, "wkhtmltopdf");
            WkhtmltopdfPath = File.Exists(path) ? path : "wkhtmltopdf";
        }
    }

    public class ViewAsPdf : ActionResult
    {
        public object Model { get; set; }
        public Options.Orientation PageOrientation { get; set; }
        public Options.Size PageSize { get; set; }
        public Options.Margins PageMargins { get; set; }
        public string CustomSwitches { get; set; }

        public override async Task ExecuteResultAsync(ActionContext context)
        {
            byte[] pdf = await ConvertAsync(await RenderViewAsync(context));
            context.HttpContext.Response.ContentType = "application/pdf";
            await context.HttpContext.Response.Body.WriteAsync(pdf);
        }

        private async Task<string> RenderViewAsync(ActionContext context)
        {
            IServiceProvider services = context.HttpContext.RequestServices;
            // The view is always the one named after the action. The library's ViewAsPdf uses its
            // ViewName when one is set, but this stub has no such property.
            string viewName = context.ActionDescriptor.RouteValues["action"];
            ViewEngineResult found = services.GetRequiredService<ICompositeViewEngine>().FindView(context, viewName, true);
            if (!found.Success)
            {
                throw new InvalidOperationException("View " + viewName + " not found in " + string.Join(", ", found.SearchedLocations));
            }

            var viewData = new ViewDataDictionary(services.GetRequiredService<IModelMetadataProvider>(), context.ModelState) { Model = Model };
            var tempData = new TempDataDictionary(context.HttpContext, services.GetRequiredService<ITempDataProvider>());
            using (var writer = new StringWriter())
            {
                await found.View.RenderAsync(new ViewContext(context, found.View, viewData, tempData, writer, new HtmlHelperOptions()));
                return writer.ToString();
            }
        }

        private async Task<byte[]> ConvertAsync(string html)
        {
            var start = new ProcessStartInfo(RotativaConfiguration.WkhtmltopdfPath,
                $"-q -O {PageOrientation} -s {PageSize} -T {PageMargins.Top} -R {PageMargins.Right}"
                + $" -B {PageMargins.Bottom} -L {PageMargins.Left} {CustomSwitches} - -")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            using (Process process = Process.Start(start))
            using (var pdf = new MemoryStream())
            {
                Task<string> errors = process.StandardError.ReadToEndAsync();
                Task output = process.StandardOutput.BaseStream.CopyToAsync(pdf);
                byte[] input = new UTF8Encoding(false).GetBytes(html);
                await process.StandardInput.BaseStream.WriteAsync(input);
                process.StandardInput.Close();
                await output;
                await process.WaitForExitAsync();
                if (pdf.Length == 0)
                {
                    throw new InvalidOperationException("wkhtmltopdf made no PDF: " + await errors);
                }
                return pdf.ToArray();
            }
        }
    }
}
