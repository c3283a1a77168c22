/*
 * Builds animation clips from a class name. AnimScCreationFactory maps the three built-in names to
 * one shared ASRF_T01_DefaultCreate. For any other name, GetCreator hands back a private fallback
 * that finds the type by reflection. Callers then call Create on the returned creator with the
 * same name.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

public interface IAnimScReateFactory
{
	I3DAnimationClip Create(string className);
}

/// <summary>
/// 默认的动画类型工厂.
/// 根据预置的类型，创建出来动画工厂
/// </summary>
public class ASRF_T01_DefaultCreate : IAnimScReateFactory
{
	public I3DAnimationClip Create(string className)
	{
		// Matching on nameof keeps these cases in step with the type names. Each clip is built
		// with a null component, and any other name gives null.
		switch (className)
		{
			case nameof(AnimSc_T01_ActiveGameObject):
				return new AnimSc_T01_ActiveGameObject(null);
			case nameof(AnimSc_T01_DeactiveGameObject):
				return new AnimSc_T01_DeactiveGameObject(null);
			case nameof(AnimSc_T01_MoveGameobjects):
				return new AnimSc_T01_MoveGameobjects(null);
			default:
				return null;
		}
	}
}


public class AnimScCreationFactory
{
	private Dictionary<string, IAnimScReateFactory> factories = new Dictionary<string, IAnimScReateFactory>();

	public AnimScCreationFactory()
	{
		var r = new ASRF_T01_DefaultCreate();
		// Dictionary.Add throws on a repeated key, so each name may be registered only once.
		this.factories.Add(typeof(AnimSc_T01_ActiveGameObject).Name, r);
		this.factories.Add(typeof(AnimSc_T01_DeactiveGameObject).Name, r);
		this.factories.Add(typeof(AnimSc_T01_MoveGameobjects).Name, r);
	}


	private FallbackTypeCreator fallbackTypeCreator = new FallbackTypeCreator();

	public IAnimScReateFactory GetCreator(string className)
	{
		if (this.factories.ContainsKey(className))
		{
			return this.factories[className];
		}
		return fallbackTypeCreator;
	}
	private class FallbackTypeCreator : IAnimScReateFactory
	{

		public I3DAnimationClip Create(string className)
		{
			try
			{
				// Looks only in the assembly that declares I3DAnimationClip; an unknown name gives
				// a null type, so Create returns null.
				var t = typeof(I3DAnimationClip).Assembly.GetType(className);
				if (t == null)
				{
					return null;
				}
				// A public parameterless constructor is needed; a missing or throwing one ends in
				// the catch, which logs it and returns null.
				return t.GetConstructor(new System.Type[0]).Invoke(new object[0]) as I3DAnimationClip;
			}
			catch (Exception e)
			{
				TalbevikDebug.Exception(e);
				return null;
			}
		}
	}
}
