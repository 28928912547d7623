/*
 * Defines an Entity Framework ObjectContext for the AngularDemoDatabaseModel, together with the
 * two entity classes it tracks, Category and Product. The context creates each ObjectSet on first
 * access and caches it. AddToCategories and AddToProducts attach new objects to those sets by
 * entity set name. Each property setter wraps its assignment in ReportPropertyChanging and
 * ReportPropertyChanged, so the change tracker records the edit for SaveChanges. Each value passes
 * through StructuralObject.SetValidValue, which rejects null for properties marked non-nullable.
 * The controllers use this context to upsert and delete, while their reads go through separate
 * ADO.NET queries.
 */
using System;
using System.ComponentModel;
using System.Data.Objects;
using System.Data.Objects.DataClasses;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Angular1.server.Model
{
    #region Context

    public class AngularDemoDatabaseEntities : ObjectContext
    {
        #region Constructors

        /// <summary>
        /// Reads the connection string named AngularDemoDatabaseEntities from the application
        /// config. The second argument is the default container name, which resolves set names such
        /// as "Categories".
        /// </summary>
        public AngularDemoDatabaseEntities()
            : base("name=AngularDemoDatabaseEntities", "AngularDemoDatabaseEntities")
        {
            // Every constructor turns lazy loading on. The two entities here have no navigation
            // properties, so the setting does not affect them.
            ContextOptions.LazyLoadingEnabled = true;
        }

        /// <summary>
        /// Accepts either a full entity connection string or a "name=" reference to one; the
        /// container name stays fixed.
        /// </summary>
        public AngularDemoDatabaseEntities(string connectionString)
            : base(connectionString, "AngularDemoDatabaseEntities")
        {
            ContextOptions.LazyLoadingEnabled = true;
        }

        /// <summary>
        /// Uses an EntityConnection created by the caller instead of building one from a string.
        /// </summary>
        public AngularDemoDatabaseEntities(System.Data.EntityClient.EntityConnection connection)
            : base(connection, "AngularDemoDatabaseEntities")
        {
            ContextOptions.LazyLoadingEnabled = true;
        }

        #endregion

        #region ObjectSet Properties

        /// <summary>
        /// Cache for the Categories set; it stays null until Categories is first read.
        /// </summary>
        private ObjectSet<Category> _Categories;
        public ObjectSet<Category> Categories
        {
            get
            {
                if ((_Categories == null))
                {
                    // Created once for each context, so every later read returns the same
                    // ObjectSet instance.
                    _Categories = CreateObjectSet<Category>("Categories");
                }
                return _Categories;
            }
        }

        private ObjectSet<Product> _Products;
        public ObjectSet<Product> Products
        {
            get
            {
                if ((_Products == null))
                {
                    _Products = CreateObjectSet<Product>("Products");
                }
                return _Products;
            }
        }

        #endregion

        #region AddTo Methods

        /// <summary>
        /// Puts the object into the Added state under the Categories set; the row is inserted on
        /// the next SaveChanges.
        /// </summary>
        public void AddToCategories(Category category)
        {
            base.AddObject("Categories", category);
        }

        public void AddToProducts(Product product)
        {
            // Works the same way for the Products set.
            base.AddObject("Products", product);
        }
    
        #endregion
    }

    #endregion

    #region Entities

    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="AngularDemoDatabaseModel", Name="Category")]
    [Serializable()]
    [DataContract(IsReference=true)]
    public class Category : EntityObject
    {
        #region Factory Method

        /// <summary>
        /// Create a new Category object.
        /// </summary>
        /// <param name="id">Initial value of Id.</param>
        /// <param name="categoryCode">Initial value of CategoryCode.</param>
        /// <param name="categoryName">Initial value of CategoryName.</param>
        public static Category CreateCategory(global::System.Int32 id, global::System.String categoryCode, global::System.String categoryName)
        {
            // Values go through the property setters, so a null code or name throws here just as
            // it would on direct assignment.
            Category category = new Category();
            category.Id = id;
            category.CategoryCode = categoryCode;
            category.CategoryName = categoryName;
            return category;
        }

        #endregion

        #region Primitive Properties

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int32 Id
        {
            get
            {
                return _Id;
            }
            set
            {
                // The key setter reports a change only when the value actually differs, so
                // assigning the same Id leaves the change tracker untouched.
                if (_Id != value)
                {
                    ReportPropertyChanging("Id");
                    _Id = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("Id");
                }
            }
        }
        private global::System.Int32 _Id;

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.String CategoryCode
        {
            get
            {
                return _CategoryCode;
            }
            // Unlike Id, this setter reports a change on every assignment, even when the value is
            // the same.
            set
            {
                ReportPropertyChanging("CategoryCode");
                // The false argument marks the property as non-nullable, so assigning null throws
                // instead of storing it.
                _CategoryCode = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("CategoryCode");
            }
        }
        private global::System.String _CategoryCode;

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.String CategoryName
        {
            get
            {
                return _CategoryName;
            }
            set
            {
                ReportPropertyChanging("CategoryName");
                // Same non-nullable rule as CategoryCode: a null name is rejected.
                _CategoryName = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("CategoryName");
            }
        }
        private global::System.String _CategoryName;

        #endregion
    }
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="AngularDemoDatabaseModel", Name="Product")]
    [Serializable()]
    [DataContract(IsReference=true)]
    public class Product : EntityObject
    {
        #region Factory Method
        
        /// <summary>
        /// Create a new Product object.
        /// </summary>
        /// <param name="id">Initial value of Id.</param>
        /// <param name="productCode">Initial value of ProductCode.</param>
        /// <param name="productName">Initial value of ProductName.</param>
        /// <param name="categoryID">Initial value of CategoryID.</param>
        public static Product CreateProduct(global::System.Int32 id, global::System.String productCode, global::System.String productName, global::System.Int32 categoryID)
        {
            // Description is not a parameter because it is the only nullable property; it stays
            // null until it is set.
            Product product = new Product();
            product.Id = id;
            product.ProductCode = productCode;
            product.ProductName = productName;
            product.CategoryID = categoryID;
            return product;
        }
        #endregion
        #region Primitive Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int32 Id
        {
            get
            {
                return _Id;
            }
            set
            {
                // As for Category, the key setter reports a change only when the new Id differs
                // from the current one.
                if (_Id != value)
                {
                    ReportPropertyChanging("Id");
                    _Id = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("Id");
                }
            }
        }
        private global::System.Int32 _Id;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.String ProductCode
        {
            get
            {
                return _ProductCode;
            }
            set
            {
                ReportPropertyChanging("ProductCode");
                // Rejects null, in line with IsNullable=false in the attribute above.
                _ProductCode = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("ProductCode");
            }
        }
        private global::System.String _ProductCode;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.String ProductName
        {
            get
            {
                return _ProductName;
            }
            set
            {
                ReportPropertyChanging("ProductName");
                _ProductName = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("ProductName");
            }
        }
        private global::System.String _ProductName;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String Description
        {
            get
            {
                return _Description;
            }
            set
            {
                ReportPropertyChanging("Description");
                // The true argument lets Description accept null, matching IsNullable=true in its
                // attribute.
                _Description = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("Description");
            }
        }
        private global::System.String _Description;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int32 CategoryID
        {
            get
            {
                return _CategoryID;
            }
            set
            {
                ReportPropertyChanging("CategoryID");
                // CategoryID holds a Category Id, but no navigation property or check here
                // enforces that. Products with an unmatched value are dropped by the inner join in
                // ProductController's read.
                _CategoryID = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("CategoryID");
            }
        }
        private global::System.Int32 _CategoryID;
        #endregion

    }

    #endregion
}
