/*
 * Adds to, and removes from, the site's Web.config a runtime binding redirect for the
 * System.Net.Http.Primitives assembly. The file is read through the file provider once and kept in
 * memory for the helper's lifetime, so both public methods work on the same XDocument. Each public
 * method subscribes to the document's Changed event and edits the tree through XPath queries in
 * the asm.v1 namespace. It writes the file back only if that event fired.
 */
using System.IO;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using Nop.Core.Infrastructure;

namespace ObneRia.Nop.Plugins.SocialFeed.Helpers
{
    public class WebConfigHelper : IWebConfigHelper
    {
        /// <summary>
        /// Assembly binding elements live in this XML namespace, and XPath can match them only
        /// through a prefix mapped to it.
        /// </summary>
        private const string Namespace = "urn:schemas-microsoft-com:asm.v1";
        /// <summary>
        /// Each public method binds the prefix "namespace" in these paths to Namespace through an
        /// XmlNamespaceManager. The double slashes let runtime and assemblyBinding sit at any depth
        /// below their parent.
        /// </summary>
        private const string PathToAssemblyBinding = "configuration//runtime//namespace:assemblyBinding";
        /// <summary>
        /// Matches the assemblyIdentity of an existing System.Net.Http.Primitives redirect. When it
        /// is present, no second redirect is added, and its parent is what removal deletes.
        /// </summary>
        private static readonly string PathToSystemNetHttpPrimitivesAssemblyIdentity = $@"{PathToAssemblyBinding}//namespace:dependentAssembly//namespace:assemblyIdentity[@name='System.Net.Http.Primitives']";

        private readonly INopFileProvider _fileProvider;
        /// <summary>
        /// Lazily loaded copy of the parsed file; once it is set, every edit and save goes through
        /// this same instance.
        /// </summary>
        private XDocument _webConfig;

        public WebConfigHelper(INopFileProvider fileProvider)
        {
            this._fileProvider = fileProvider;
        }

        private XDocument WebConfig
        {
            get
            {
                // The file is loaded only on first access, so later calls see earlier in-memory
                // edits even if the file on disk has changed since.
                if (this._webConfig == null)
                {
                    using (var fileStream = File.OpenRead(this._fileProvider.MapPath(@"~/Web.config")))
                    {
                        this._webConfig = XDocument.Load(fileStream);
                    }
                }

                return this._webConfig;
            }
        }

        public void AddConfiguration()
        {
            var hasChanged = false;

            if (this.WebConfig != null)
            {
                // Changed fires on any edit to the tree, so hasChanged becomes true only when the
                // redirect step actually adds an element. An unchanged document is not rewritten.
                this.WebConfig.Changed += (o, e) =>
                {
                    hasChanged = true;
                };

                var namespaceManager = new XmlNamespaceManager(new NameTable());
                namespaceManager.AddNamespace("namespace", Namespace);

                // Does nothing when the redirect already exists or the file has no assemblyBinding
                // element, which leaves hasChanged false.
                this.SetBindingRedirectForSystemNetHttpPrimitives(namespaceManager);

                if (hasChanged)
                {
                    this.SaveWebConfig();
                }
            }
        }

        public void RemoveConfiguration()
        {
            var hasChanged = false;

            if (this.WebConfig != null)
            {
                this.WebConfig.Changed += (o, e) =>
                {
                    hasChanged = true;
                };

                var namespaceManager = new XmlNamespaceManager(new NameTable());
                namespaceManager.AddNamespace("namespace", Namespace);

                // Removing the dependentAssembly element is the only edit here, so a file without
                // the redirect is left untouched.
                this.RemoveElementParent(PathToSystemNetHttpPrimitivesAssemblyIdentity, namespaceManager);

                if (hasChanged)
                {
                    this.SaveWebConfig();
                }
            }
        }

        private void RemoveElementParent(string path, XmlNamespaceManager namespaceManager)
        {
            // XPathSelectElement returns only the first match, so one call removes at most one
            // redirect block.
            var element = this.WebConfig.XPathSelectElement(path, namespaceManager);
            if (element != null && element.Parent != null)
            {
                // The parent is the dependentAssembly element, so its bindingRedirect sibling is
                // removed together with the identity.
                element.Parent.Remove();
            }
        }

        private void SetBindingRedirectForSystemNetHttpPrimitives(XmlNamespaceManager namespaceManager)
        {
            //modify the bindings in web.config
            var assemblyBindings = this.WebConfig.XPathSelectElement(PathToAssemblyBinding, namespaceManager);
            var systemNetHttpPrimitivesIdentity = this.WebConfig.XPathSelectElement(PathToSystemNetHttpPrimitivesAssemblyIdentity, namespaceManager);

            // Both conditions keep repeated calls from changing the file. Without a binding
            // section there is nothing to attach to, and an existing identity means the redirect
            // is already there.
            if (assemblyBindings != null && systemNetHttpPrimitivesIdentity == null)
            {
                // New elements must carry the asm.v1 namespace. Without it they would not match
                // the prefixed XPath on the next call and would be added again.
                XNamespace xNamespace = Namespace;

                var dependentAssemblyElement = new XElement(xNamespace + "dependentAssembly");
                var assemblyIdentityElement = new XElement(xNamespace + "assemblyIdentity");
                assemblyIdentityElement.SetAttributeValue("name", "System.Net.Http.Primitives");
                assemblyIdentityElement.SetAttributeValue("publicKeyToken", "b03f5f7f11d50a3a");

                var bindingRedirectElement = new XElement(xNamespace + "bindingRedirect");
                bindingRedirectElement.SetAttributeValue("oldVersion", "0.0.0.0-4.2.29.0");
                bindingRedirectElement.SetAttributeValue("newVersion", "4.2.29.0");

                dependentAssemblyElement.Add(assemblyIdentityElement);
                dependentAssemblyElement.Add(bindingRedirectElement);

                // Appending to the live document raises Changed, and that is what makes the caller
                // save.
                assemblyBindings.Add(dependentAssemblyElement);
            }
        }

        private void SaveWebConfig()
        {
            try
            {
                // Writes the in-memory document back to the same mapped path it was read from.
                this.WebConfig.Save(this._fileProvider.MapPath(@"~/Web.config"));
            }
            catch
            {
            }
        }
    }
}
