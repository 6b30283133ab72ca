using System;
using System.Reflection;

namespace Ranorex.Controls
{
	/// <summary>
	/// Constructor utilities to set and get view and model values.
	/// </summary>
	public static class MVPUtil
	{
		/// <summary>
		/// Sets the model properties.
		/// </summary>
		/// <param name="model">The model.</param>
		/// <param name="view">The view.</param>
		internal static void SetModelPropertiesFromView(object model, object view)
		{
			// Nothing is copied if either object is null.
			if (model == null || view == null) return;

			foreach (PropertyInfo viewProp in view.GetType().GetProperties())
			{
				if (viewProp.CanRead)
				{
					PropertyInfo modelProp = model.GetType().GetProperty(viewProp.Name);
					// A property is copied only when the model has one with the same name and
					// exactly the same type.
					if (modelProp != null && modelProp.CanWrite && modelProp.PropertyType.Equals(viewProp.PropertyType))
					{
						object raw = viewProp.GetValue(view, null);
						object val = raw == null ? null : Convert.ChangeType(raw, Nullable.GetUnderlyingType(modelProp.PropertyType) ?? modelProp.PropertyType);
						// A null view value is not copied, so the model keeps its previous value.
						if(val != null) modelProp.SetValue(model, val, null);
					}
				}
			}
		}


		/// <summary>
		/// Sets the view properties.
		/// </summary>
		/// <param name="model">The model.</param>
		/// <param name="view">The view.</param>
		internal static void SetViewPropertiesFromModel(object model, object view)
		{
			if (model == null || view == null) return;

			foreach (PropertyInfo viewProp in view.GetType().GetProperties())
			{
				// Only writable view properties are filled. Model properties are matched by name
				// and exact type.
				if (viewProp.CanWrite)
				{
					PropertyInfo modelProp = model.GetType().GetProperty(viewProp.Name);
					if (modelProp != null && modelProp.PropertyType.Equals(viewProp.PropertyType))
					{
						object val = modelProp.GetValue(model, null);
						// A null model value leaves the view property unchanged.
						if (val != null)
						{
							object converted = Convert.ChangeType(val, Nullable.GetUnderlyingType(viewProp.PropertyType) ?? viewProp.PropertyType);
							if(converted != null) viewProp.SetValue(view, converted, null);
						}
					}
				}
			}
		}
	}
}
