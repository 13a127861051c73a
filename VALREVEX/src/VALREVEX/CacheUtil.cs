/*
 * Static wrapper around the ASP.NET application cache. Set must run while HttpContext.Current
 * exists, so that it can capture the cache. Until then, Add, Get and Remove return null and Insert
 * does nothing.
 */
using System;
using System.Web;
using System.Web.Caching;
using System.Web.UI;

namespace VALREVEX
{
    public class CacheUtil
    {
        private static Cache _cache;
        public static object Add(string key, object value, CacheDependency dependencies, DateTime absoluteExpiration, TimeSpan slidingExpiration, CacheItemPriority priority, CacheItemRemovedCallback onRemoveCallback)
        {
            if (_cache != null)
            {
                // Cache.Add keeps an existing entry under the same key and returns it, or returns
                // null when the value was newly added.
                return _cache.Add(key, value, dependencies, absoluteExpiration, slidingExpiration, priority, onRemoveCallback);
            }
            else
            {
                return null;
            }
        }

        public static object Get(string key)
        {
            if (_cache != null)
            {
                try {
                    return _cache[key];
                }
                catch(Exception ex){
                    throw ex;
                }              
            }
            else
                return null;
        }

        public static void Insert(string key, object value, CacheDependency dependencies, DateTime absoluteExpiration, TimeSpan slidingExpiration, CacheItemPriority priority, CacheItemRemovedCallback onRemoveCallback)
        {
            if (_cache != null)
            {
                 // Unlike Add, Insert replaces any entry already stored under the key.
                 _cache.Insert(key, value,dependencies,absoluteExpiration,slidingExpiration,priority, onRemoveCallback);
            }
        }
        public static object Remove(string key)
        {
            if (_cache != null)
            {
                // Remove returns the removed item, or null when the key was not cached.
                return _cache.Remove(key);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Asigna el cache
        /// </summary>
        public static void Set()
        {
            if (HttpContext.Current != null)
            {
                // Calling this outside a request leaves any previously captured cache in place.
                _cache = HttpContext.Current.Cache;
            }          
        }
    }
}
