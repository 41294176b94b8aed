// Stand-in for SQLite4Unity3d (a Unity port of sqlite-net): hands on to the NuGet package sqlite-net-pcl.
// sqlite-net honours derived Table/Ignore/Indexed/Unique/MaxLength attributes, but it compares the exact
// attribute type for PrimaryKey, so a connection opened here copies that mark from this namespace's
// attribute onto sqlite-net's cached table mappings.
// SQLite4Unity3d (older sqlite-net) also maps properties whose setter is not public; CreateTable adds those columns.
using System;
using System.Linq;
using System.Reflection;

namespace SQLite4Unity3d
{
    public class SQLiteConnection : SQLite.SQLiteConnection
    {
        public SQLiteConnection(string databasePath, bool storeDateTimeAsTicks = false) : base(databasePath, storeDateTimeAsTicks) { MapAttributes(); }

        const BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

        /// <summary>Applies this namespace's PrimaryKey attribute to sqlite-net's mapping of every loaded type that uses it.</summary>
        void MapAttributes()
        {
            var own = typeof(SQLiteConnection).Assembly;
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (asm.IsDynamic || asm != own && !asm.GetReferencedAssemblies().Any(a => a.Name == own.GetName().Name)) continue;
                Type[] types;
                try { types = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                foreach (var t in types)
                    if (!t.IsGenericTypeDefinition && t.GetProperties(BindingFlags.Instance | BindingFlags.Public).Any(p => p.IsDefined(typeof(PrimaryKeyAttribute), true)))
                        Patch(GetMapping(t));
            }
        }

        /// <summary>As the older sqlite-net of SQLite4Unity3d, a property with a public getter and a non-public setter
        /// is a column too (sqlite-net-pcl maps only public setters).</summary>
        public new SQLite.CreateTableResult CreateTable<T>(SQLite.CreateFlags createFlags = SQLite.CreateFlags.None)
        {
            Patch(GetMapping<T>(createFlags));
            return base.CreateTable<T>(createFlags);
        }

        static void Set(object o, string field, object value) =>
            o.GetType().GetField(field, Any).SetValue(o, value);

        static void Patch(SQLite.TableMapping map)
        {
            var hidden = map.MappedType.GetProperties(BindingFlags.Instance | BindingFlags.Public)
                .Where(p => p.SetMethod != null && !p.SetMethod.IsPublic && !p.IsDefined(typeof(SQLite.IgnoreAttribute), true)
                            && map.Columns.All(c => c.PropertyName != p.Name))
                .Select(p => new SQLite.TableMapping.Column(new OpenSetter(p))).ToArray();
            if (hidden.Length > 0) Set(map, "<Columns>k__BackingField", map.Columns.Concat(hidden).ToArray());
            foreach (var col in map.Columns)
            {
                var p = col.PropertyInfo;
                if (p == null) continue;
                if (p.IsDefined(typeof(PrimaryKeyAttribute), true)) { Set(col, "<IsPK>k__BackingField", true); Set(col, "<IsNullable>k__BackingField", false); }
            }
            var pk = map.Columns.FirstOrDefault(c => c.IsPK);
            Set(map, "<PK>k__BackingField", pk);
            Set(map, "_autoPk", pk != null && pk.IsAutoInc ? pk : null);
            Set(map, "<HasAutoIncPK>k__BackingField", pk != null && pk.IsAutoInc);
            Set(map, "<GetByPrimaryKeySql>k__BackingField", pk != null
                ? string.Format("select * from \"{0}\" where \"{1}\" = ?", map.TableName, pk.Name)
                : string.Format("select * from \"{0}\" limit 1", map.TableName));
            Set(map, "_insertColumns", map.Columns.Where(c => !c.IsAutoInc).ToArray());
            Set(map, "_insertOrReplaceColumns", map.Columns.ToArray());
        }
    }

    /// <summary>A property whose non-public setter is handed out as its setter (sqlite-net binds setters by GetSetMethod()).</summary>
    sealed class OpenSetter : PropertyInfo
    {
        readonly PropertyInfo _p;
        public OpenSetter(PropertyInfo p) { _p = p; }
        public override MethodInfo GetSetMethod(bool nonPublic) => _p.GetSetMethod(true);
        public override MethodInfo GetGetMethod(bool nonPublic) => _p.GetGetMethod(nonPublic);
        public override MethodInfo[] GetAccessors(bool nonPublic) => _p.GetAccessors(true);
        public override ParameterInfo[] GetIndexParameters() => _p.GetIndexParameters();
        public override object GetValue(object obj, BindingFlags f, Binder b, object[] i, System.Globalization.CultureInfo c) => _p.GetValue(obj, f, b, i, c);
        public override void SetValue(object obj, object v, BindingFlags f, Binder b, object[] i, System.Globalization.CultureInfo c) => _p.SetValue(obj, v, f, b, i, c);
        public override object[] GetCustomAttributes(bool inherit) => _p.GetCustomAttributes(inherit);
        public override object[] GetCustomAttributes(Type t, bool inherit) => _p.GetCustomAttributes(t, inherit);
        public override System.Collections.Generic.IList<CustomAttributeData> GetCustomAttributesData() => _p.GetCustomAttributesData();
        public override bool IsDefined(Type t, bool inherit) => _p.IsDefined(t, inherit);
        public override PropertyAttributes Attributes => _p.Attributes;
        public override bool CanRead => _p.CanRead;
        public override bool CanWrite => true;
        public override Type PropertyType => _p.PropertyType;
        public override Type DeclaringType => _p.DeclaringType;
        public override Type ReflectedType => _p.ReflectedType;
        public override string Name => _p.Name;
    }

    [AttributeUsage(AttributeTargets.Class)] public class TableAttribute : SQLite.TableAttribute { public TableAttribute(string name) : base(name) { } }
    [AttributeUsage(AttributeTargets.Property)] public class PrimaryKeyAttribute : Attribute { }
}
